using System;
using System.Collections.Generic;

namespace A
{
    /// <summary>
    /// The contacts of a backup file (its "Contacts.list", ETL): loaded and saved through the
    /// backup's file system as the other lists are.
    /// </summary>
    internal class IJL : AAL<BackupContact, RRP>, SRP
    {
        private const string ContactsFile = "Contacts.list";

        private AML owner;
        private int lastId;

        public IJL(AML owner)
        {
            this.owner = owner;
        }

        public AML JU
        {
            get { return owner; }
        }

        protected override bool SA(YMN operation, object state)
        {
            base.ListClear();
            ETL list = owner.JU.JW.FL<ETL>(ContactsFile);
            if (list != null && list.Contacts != null)
            {
                foreach (OHL record in list.Contacts)
                {
                    BackupContact contact = new BackupContact(this, record);
                    base.ListAdd(contact);
                    contact.DH();
                    lastId = Math.Max(lastId, record.Id);
                }
            }
            return true;
        }

        protected override bool PA(YMN operation, object state)
        {
            base.AcceptChanges(RKQ.Deleted);
            ETL list = new ETL();
            list.Contacts = base.GetRecords<OHL>();
            bool saved = owner.JU.JW.FL(ContactsFile, list);
            if (saved) base.AcceptChanges();
            return saved;
        }

        public RRP Z()
        {
            BackupContact contact = new BackupContact(this);
            contact.NL = ++lastId;
            base.Add(contact);
            return contact;
        }

        /// <summary>A new contact with its given, middle and family names.</summary>
        public RRP Z(string givenName, string middleName, string familyName)
        {
            RRP contact = Z();
            contact.AV = givenName;
            contact.TV = middleName;
            contact.HV = familyName;
            return contact;
        }

        public RRP UQ(int id)
        {
            foreach (RRP contact in (IEnumerable<RRP>)this)
            {
                if (contact.NL == id)
                    return contact;
            }
            return null;
        }

        /// <summary>The contact that has the phone number, or null.</summary>
        public RRP WV(string number)
        {
            foreach (RRP contact in (IEnumerable<RRP>)this)
            {
                foreach (VMP phone in contact.OO)
                {
                    if (phone.KO == number)
                        return contact;
                }
            }
            return null;
        }

        void SRP.RemoveAt(int index)
        {
            base.RemoveAt(index);
        }

        RRP SRP.this[int index]
        {
            get
            {
                return base[index];
            }
        }
    }
}
