/*
 * Builds a contact record and its group list on first access. Each is created once and the same
 * instance is returned after that, so changes made through the getters persist.
 */
namespace A
{
    internal class GLI
    {
        private ZALRELIN.Device.WinPhone.Serialization.ContactRecord contact;

        private System.Collections.Generic.List<ZALRELIN.Device.WinPhone.Serialization.ContactGroupRecord> groups;

        public GLI()
        {
        }

        public ZALRELIN.Device.WinPhone.Serialization.ContactRecord Contact
        {
            get
            {
                // Starts with four empty arrays, so IMAddresses, Sips, Notes and NickNames can be
                // iterated without null checks.
                if (contact == null)
                {
                    contact = new ZALRELIN.Device.WinPhone.Serialization.ContactRecord();
                    contact.IMAddresses = new ZALRELIN.Device.WinPhone.Serialization.ContactRecord.IMAddressPropertyRecord[0];
                    contact.Sips = new ZALRELIN.Device.WinPhone.Serialization.ContactRecord.NormalPropertyRecord[0];
                    contact.Notes = new ZALRELIN.Device.WinPhone.Serialization.ContactRecord.StringPropertyRecord[0];
                    contact.NickNames = new ZALRELIN.Device.WinPhone.Serialization.ContactRecord.StringPropertyRecord[0];
                }
                return contact;
            }
        }

        public System.Collections.Generic.List<ZALRELIN.Device.WinPhone.Serialization.ContactGroupRecord> Groups
        {
            get
            {
                // There is no setter, so callers fill this one list in place.
                if (groups == null)
                {
                    groups = new System.Collections.Generic.List<ZALRELIN.Device.WinPhone.Serialization.ContactGroupRecord>();
                }
                return groups;
            }
        }
    }


}
