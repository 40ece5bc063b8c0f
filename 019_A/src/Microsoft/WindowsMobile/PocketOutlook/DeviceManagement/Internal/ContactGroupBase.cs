/*
 * Declares a contact group object over a data record. Each property of ContactGroupBase<T> reads
 * or writes the same-named field of the inherited Data record with no checks, and T must be
 * ContactGroupData or a subclass with a parameterless constructor.
 */
namespace Microsoft.WindowsMobile.PocketOutlook.DeviceManagement.Internal
{
    public abstract class ContactGroupBase<T> : DeviceItemBase<T>, IContactGroup, IDeviceItem, IEditable where T : ContactGroupData, new()
    {
        protected ContactGroupBase()
        {
        }

        public string AccountName
        {
            get { return Data.accountName; }
            set { Data.accountName = value; }
        }

        public string AccountType
        {
            get { return Data.accountType; }
            set { Data.accountType = value; }
        }

        public string Title
        {
            get { return Data.title; }
            set { Data.title = value; }
        }

        /// <summary>
        /// Id writes straight into the record, with no check for duplicates or for negative values.
        /// </summary>
        public int Id
        {
            get { return Data.id; }
            set { Data.id = value; }
        }
    }

    /// <summary>
    /// Holds a group's state as public fields. Strings start null and id starts at 0.
    /// </summary>
    public class ContactGroupData : DeviceItemData
    {
        public string accountName;
        public string accountType;
        public string title;
        public int id;
        public string syncId;
    }
}
