/*
 * Keeps the media entries (OWI) of its owning QWI as a list exposed through VAP. An entry is added
 * either by wrapping a device item or by building a local path from a file name. The path form
 * picks a folder from the owner's sync state, then numbers the name until no existing entry has
 * the same TL. Lookups by path or by key scan the whole list in order, and the explicit VAP
 * members forward straight to the base list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using ZALRELIN.Device;

namespace A
{
    internal class BWI : DataItemList<OWI, OAP>, VAP, ICollection, IEnumerable
    {
        /// <summary>
        /// Owner passed in by QWI; Z(string) reads its connection's sync state and item list
        /// through JU.
        /// </summary>
        private QWI willowField;

        public BWI(QWI provider)
        {
            willowField = provider;
        }

        public QWI JU
        {
            get { return willowField; }
        }

        /// <summary>
        /// Adds every item it is given, with no check for an entry that already holds the same
        /// device item.
        /// </summary>
        public OAP Z(MBS item)
        {
            var wFile = new OWI(this, item);

            Add(wFile);

            return wFile;
        }

        private bool ContainsPath(string path)
        {
            foreach (OWI item in (IEnumerable<OAP>)this)
            {
                if (item.TL == path)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns only the name, not the path. Example: if an entry's TL already ends in a.jpg
        /// under the same folder, a(1).jpg is tried next, then a(2).jpg, and the first name no
        /// entry holds wins. Backslashes in the folder become '/' before probing.
        /// </summary>
        private string GetUniqueFileName(string filePath)
        {
            int num = 1;
            string path = Path.GetDirectoryName(filePath);
            path = path.Replace('\\', '/');
            string Ex = Path.GetExtension(filePath);
            string fileName = Path.GetFileNameWithoutExtension(filePath);
            string fileNameWithExtension = fileName + Ex;
            while (true)
            {
                if (false == ContainsPath(string.Concat(path, ZQI.I(2355), fileNameWithExtension)))
                {
                    break;
                }
                fileNameWithExtension = string.Format("{0}({1}){2}", fileName, num, Ex);
                num++;
            }
            return fileNameWithExtension;
        }

        public OAP Z(string filePath)
        {
            string name = Path.GetFileName(filePath);
            name = WmRapiConnection.ReplaceInvalidChars(name, '_');

            string path;
            // Until the connection's sync has completed, the folder comes from the first item in
            // ZW.I, so that list must not be empty here.
            if (willowField.JU.QW.SyncState != EIN.Completed)
            {
                path = string.Concat(((XWS)willowField.JU.ZW.I[0]).I, ZQI.I(2381));
            }
            else
            {
                path = willowField.JU.QW.JU;
            }

            filePath = string.Concat(path, ZQI.I(2355), name);
            name = GetUniqueFileName(filePath);
            // Rebuilt with the numbered name so TL matches the path GetUniqueFileName probed.
            filePath = string.Concat(path, ZQI.I(2355), name);
            var wfile = new OWI(this, filePath, 0);
            wfile.AL = name;
            wfile.TL = filePath;
            Add(wfile);
            return wfile;
        }

        /// <summary>
        /// The category is ignored.
        /// </summary>
        public OAP Z(string filePath, MediaCategoryType category)
        {
            return this.Z(filePath);
        }

        public OAP UQ(string path)
        {
            foreach (OWI item in (IEnumerable<OAP>)this)
            {
                if (item.TL == path)
                {
                    return item;
                }
            }

            return null;
        }

        /// <summary>
        /// Matches key.ToString() against NL, so key must not be null.
        /// </summary>
        public OAP UQ(object key)
        {
            foreach (OWI item in (IEnumerable<OAP>)this)
            {
                if (item.NL == key.ToString())
                {
                    return item;
                }
            }

            return null;
        }

        bool VAP.CI(OAP item)
        {
            return base.Contains(item);
        }

        void VAP.Clear()
        {
            base.Clear();
        }

        bool VAP.UI(OAP item)
        {
            return base.Remove(item);
        }

        void VAP.RemoveAt(int index)
        {
            base.RemoveAt(index);
        }

        OAP VAP.this[int index]
        {
            get { return base[index]; }
        }
    }
}
