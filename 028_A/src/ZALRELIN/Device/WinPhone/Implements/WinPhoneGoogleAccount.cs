/*
 * Holds a Google account's name, type, source type and Url flag as plain mutable values. SetBase
 * copies those four values from another account, and CreateShallowCopy clones the whole object.
 */
using System;

namespace ZALRELIN.Device.WinPhone.Implements
{
    class WinPhoneGoogleAccount : IGoogleAccount, IVariableItem
    {
        protected string name;
        protected string type;
        protected SyncSourceType sourceType;
        protected bool url;

        public WinPhoneGoogleAccount()
        {

        }

        public WinPhoneGoogleAccount(string name, string type, SyncSourceType sourceType, bool url)
        {
            this.name = name;
            this.type = type;
            this.sourceType = sourceType;
            this.url = url;
        }

        /// <summary>
        /// Any object that is not an IGoogleAccount is ignored. Id is not copied.
        /// </summary>
        public void SetBase(object VariableItem)
        {
            IGoogleAccount iga = VariableItem as IGoogleAccount;
            if (iga != null)
            {
                this.name = iga.Name;
                this.type = iga.Type;
                this.sourceType = iga.SourceType;
                this.url = iga.Url;
            }
        }
        /// <summary>
        /// MemberwiseClone copies every field, including the Id backing field. The strings are
        /// shared, which is harmless because strings are immutable.
        /// </summary>
        public virtual object CreateShallowCopy()
        {
            WinPhoneGoogleAccount wsd = (WinPhoneGoogleAccount)MemberwiseClone();
            return wsd;
        }

        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        public string Type
        {
            get
            {
                return type;
            }
            set { type = value; }
        }

        public SyncSourceType SourceType
        {
            get
            {
                return sourceType;
            }
            set { sourceType = value; }
        }

        public bool Url
        {
            get { return url; }
            set { url = value; }
        }

        /// <summary>
        /// Id is not set by either constructor or by SetBase, so it stays 0 unless assigned.
        /// </summary>
        public int Id { get; set; }

    }
}
