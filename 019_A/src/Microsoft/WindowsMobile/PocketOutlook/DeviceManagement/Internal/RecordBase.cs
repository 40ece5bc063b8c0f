/*
 * Declares a numeric record object whose Value and Id properties read and write the same-named
 * fields of the inherited Data record, which must be RecordData or a subclass with a parameterless
 * constructor.
 */
namespace Microsoft.WindowsMobile.PocketOutlook.DeviceManagement.Internal
{
    public abstract class RecordBase<T> : DeviceItemBase<T>, IRecord, IDeviceItem, IEditable where T : RecordData, new()
    {
        protected RecordBase()
        {
        }

        /// <summary>
        /// Value is a long passed straight through, with no range check.
        /// </summary>
        public long Value
        {
            get { return Data.value; }
            set { Data.value = value; }
        }

        /// <summary>
        /// Id is written directly into the record, with no check for duplicates.
        /// </summary>
        public int Id
        {
            get { return Data.id; }
            set { Data.id = value; }
        }
    }

    public class RecordData : DeviceItemData
    {
        public int id;
        public int type;
        public long value;
        public string text;
    }
}
