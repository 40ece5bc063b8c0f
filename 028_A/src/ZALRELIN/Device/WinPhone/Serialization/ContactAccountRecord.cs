using System;
using System.Xml.Serialization;

namespace ZALRELIN.Device.WinPhone.Serialization
{
    internal class AccountContent
    {
        public ContactAccountRecord[] Accounts;
    }

    /// <summary>
    /// Contact account as serialized. CanAdd is stored as given.
    /// </summary>
    internal class ContactAccountRecord : RecordBase
    {
        public string Name;
        public string Type;
        public ContactAccountKind Kind;
        public bool CanAdd;
    }
}
