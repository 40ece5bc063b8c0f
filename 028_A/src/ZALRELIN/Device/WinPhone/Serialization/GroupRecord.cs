/*
 * GroupContent and LabelContent each wrap an array. A ContactGroupRecord gives a group's id, name,
 * note and account. A ContactPropertyLabelRecord gives a label's id, names, label type and kind.
 */
using System.Xml.Serialization;

namespace ZALRELIN.Device.WinPhone.Serialization
{
    internal class GroupContent
    {
        public ContactGroupRecord[] Groups;
    }

    internal class ContactGroupRecord : A.NKQ
    {
        public int Id;
        public string Name;
        public string Note;
        public string AccountName;
        public string AccountType;
    }

    internal class LabelContent
    {
        public ContactPropertyLabelRecord[] Labels;
    }

    internal class ContactPropertyLabelRecord : A.NKQ
    {
        public int Id;
        public string Name;
        public string LabelName;
        public A.PRP LabelType;
        public A.ORP Kind;
    }
}
