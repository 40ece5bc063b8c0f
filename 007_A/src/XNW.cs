using System.Collections.Generic;
using ZALRELIN.Device.WinPhone.Serialization;

namespace A
{
    /// <summary>
    /// A contact record of a BlackBerry backup: email (type 1), work, home and mobile phone
    /// (6, 7, 8), name (32: given and family name, each ending in NUL), company (33), job title
    /// (38), web page (54), categories (59, separated by commas) and notes (64). Every list of the
    /// contact record is set, empty when the record has none.
    /// </summary>
    internal class XNW<T> : VNW<T> where T : NNW, new()
    {
        private readonly List<ContactRecord.NormalPropertyRecord> emails = new List<ContactRecord.NormalPropertyRecord>();
        private readonly List<ContactRecord.NormalPropertyRecord> phoneNumbers = new List<ContactRecord.NormalPropertyRecord>();
        private readonly List<ContactRecord.NormalPropertyRecord> websites = new List<ContactRecord.NormalPropertyRecord>();
        private readonly List<ContactRecord.OrganizationPropertyRecord> organizations = new List<ContactRecord.OrganizationPropertyRecord>();
        private readonly List<ContactRecord.StringPropertyRecord> notes = new List<ContactRecord.StringPropertyRecord>();

        public XNW(string tableName)
            : base(tableName)
        {
        }

        protected override void ReadField(T record, byte type, byte[] value)
        {
            switch (type)
            {
                case 1:
                    this.emails.Add(Value(string.Empty, Text(value)));
                    break;
                case 6:
                    this.phoneNumbers.Add(Value("Work", Text(value)));
                    break;
                case 7:
                    this.phoneNumbers.Add(Value("Home", Text(value)));
                    break;
                case 8:
                    this.phoneNumbers.Add(Value("Mobile", Text(value)));
                    break;
                case 32:
                    string[] names = System.Text.Encoding.UTF8.GetString(value).Split('\0');
                    record.I.GivenName = names[0];
                    record.I.FamilyName = names.Length > 1 ? names[1] : string.Empty;
                    break;
                case 33:
                    this.Organization().Company = Text(value);
                    break;
                case 38:
                    this.Organization().Title = Text(value);
                    break;
                case 54:
                    this.websites.Add(Value(string.Empty, Text(value)));
                    break;
                case 59:
                    foreach (string category in Text(value).Split(','))
                    {
                        if (category.Trim().Length > 0)
                        {
                            record.I.AddCategory(category.Trim());
                        }
                    }
                    break;
                case 64:
                    ContactRecord.StringPropertyRecord note = new ContactRecord.StringPropertyRecord();
                    note.Value = Text(value);
                    this.notes.Add(note);
                    break;
            }
        }

        protected override void Completed(T record)
        {
            ContactRecord contact = record.I;
            contact.Id = this.UniqueId;
            contact.Emails = this.emails.ToArray();
            contact.PhoneNumbers = this.phoneNumbers.ToArray();
            contact.Websites = this.websites.ToArray();
            contact.Organizations = this.organizations.ToArray();
            contact.Notes = this.notes.ToArray();
            contact.Groups = new ContactRecord.GroupPropertyRecord[0];
            contact.IMAddresses = new ContactRecord.IMAddressPropertyRecord[0];
            contact.Addresses = new ContactRecord.AddressPropertyRecord[0];
            contact.NickNames = new ContactRecord.StringPropertyRecord[0];
            contact.Sips = new ContactRecord.NormalPropertyRecord[0];
            contact.Dates = new ContactRecord.DatePropertyRecord[0];
            this.emails.Clear();
            this.phoneNumbers.Clear();
            this.websites.Clear();
            this.organizations.Clear();
            this.notes.Clear();
        }

        private static ContactRecord.NormalPropertyRecord Value(string label, string value)
        {
            ContactRecord.NormalPropertyRecord property = new ContactRecord.NormalPropertyRecord();
            property.LabelName = label;
            property.Value = value;
            return property;
        }

        private ContactRecord.OrganizationPropertyRecord Organization()
        {
            if (this.organizations.Count == 0)
            {
                this.organizations.Add(new ContactRecord.OrganizationPropertyRecord());
            }
            return this.organizations[0];
        }
    }
}
