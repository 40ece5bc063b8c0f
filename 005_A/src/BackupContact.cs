using System;
using System.Collections.Generic;
using ZALRELIN.Device;

namespace A
{
    /// <summary>
    /// One contact of a backup file, over its record OHL (in "Contacts.list"): its names and
    /// dates, and one list for each kind of value the record holds (groups, phone numbers,
    /// emails, IM addresses, postal addresses, organizations, websites, nicknames, notes, dates,
    /// SIP addresses). Reading the record (QT) writes the lists back into it, so a saved record
    /// holds the values as they are now.
    /// </summary>
    internal class BackupContact : XKQ<OHL>, RRP
    {
        private IJL owner;
        private GroupLinkList groups;
        private LabeledValueList phoneNumbers, emails, websites, sips;
        private IMAddressList imAddresses;
        private PostalAddressList addresses;
        private OrganizationList organizations;
        private TextValueList nickNames, notes;
        private DateValueList dates;

        public BackupContact(IJL owner)
            : this(owner, new OHL())
        {
        }

        public BackupContact(IJL owner, OHL record)
            : base(record)
        {
            this.owner = owner;
            groups = new GroupLinkList(this, record.Groups);
            phoneNumbers = new LabeledValueList(record.PhoneNumbers);
            emails = new LabeledValueList(record.Emails);
            websites = new LabeledValueList(record.Websites);
            sips = new LabeledValueList(record.Sips);
            imAddresses = new IMAddressList(record.IMAddresses);
            addresses = new PostalAddressList(record.Addresses);
            organizations = new OrganizationList(record.Organizations);
            nickNames = new TextValueList(record.NickNames);
            notes = new TextValueList(record.Notes);
            dates = new DateValueList(record.Dates);
        }

        public IJL JU
        {
            get { return owner; }
        }

        public override OHL QT
        {
            get
            {
                OHL record = base.QT;
                if (record != null && groups != null)
                {
                    record.Groups = groups.GetRecords<OHL.FTL>();
                    record.PhoneNumbers = phoneNumbers.GetRecords<OHL.LHL>();
                    record.Emails = emails.GetRecords<OHL.LHL>();
                    record.Websites = websites.GetRecords<OHL.LHL>();
                    record.Sips = sips.GetRecords<OHL.LHL>();
                    record.IMAddresses = imAddresses.GetRecords<OHL.WHL>();
                    record.Addresses = addresses.GetRecords<OHL.QHL>();
                    record.Organizations = organizations.GetRecords<OHL.BHL>();
                    record.NickNames = nickNames.GetRecords<OHL.UTL>();
                    record.Notes = notes.GetRecords<OHL.UTL>();
                    record.Dates = dates.GetRecords<OHL.VHL>();
                }
                return record;
            }
            set
            {
                base.QT = value;
            }
        }

        public int NL
        {
            get { return base.QT.Id; }
            set { base.QT.Id = value; }
        }

        public string MV { get { return base.QT.AccountName; } set { base.QT.AccountName = value; } }
        public string JV { get { return base.QT.AccountType; } set { base.QT.AccountType = value; } }
        public string AV { get { return base.QT.GivenName; } set { base.QT.GivenName = value; } }
        public string TV { get { return base.QT.MiddleName; } set { base.QT.MiddleName = value; } }
        public string HV { get { return base.QT.FamilyName; } set { base.QT.FamilyName = value; } }
        public string ZV { get { return base.QT.FullName; } set { base.QT.FullName = value; } }
        public string GV { get { return base.QT.FormalName; } set { base.QT.FormalName = value; } }
        public byte[] EV { get { return base.QT.PictureData; } set { base.QT.PictureData = value; } }
        public string YV { get { return base.QT.Picture; } set { base.QT.Picture = value; } }
        public string KV { get { return base.QT.RingTone; } set { base.QT.RingTone = value; } }
        public DateTime FV { get { return ZZL.Z(base.QT.CreateTime); } set { base.QT.CreateTime = ZZL.I(value); } }
        public DateTime BW { get { return ZZL.Z(base.QT.ModifiedTime); } set { base.QT.ModifiedTime = ZZL.I(value); } }
        public string CV { get { return base.QT.Prefix; } set { base.QT.Prefix = value; } }
        public string UV { get { return base.QT.Suffix; } set { base.QT.Suffix = value; } }
        public string DO { get { return base.QT.GivenPronunciation; } set { base.QT.GivenPronunciation = value; } }
        public string LO { get { return base.QT.FamilyPronunciation; } set { base.QT.FamilyPronunciation = value; } }
        public string WO { get { return base.QT.MiddlePronunciation; } set { base.QT.MiddlePronunciation = value; } }
        public bool QO { get { return base.QT.Favorited; } set { base.QT.Favorited = value; } }

        public JRP BO { get { return groups; } }
        public HRP OO { get { return phoneNumbers; } }
        public HRP VO { get { return emails; } }
        public ZRP PO { get { return imAddresses; } }
        public KRP SO { get { return addresses; } }
        public YRP XO { get { return organizations; } }
        public HRP NO { get { return websites; } }
        public GRP IO { get { return nickNames; } }
        public GRP RO { get { return notes; } }
        public ERP MO { get { return dates; } }
        public HRP JO { get { return sips; } }

        public XJN LL(SyncItemCompletedHandler completed, object state)
        {
            SyncItemTask update = new SyncItemTask(new OMN((task, argument) => true), null, null, state, completed, this);
            update.PL();
            return update;
        }

        /// <summary>A value of a contact: its record's id is the value's id.</summary>
        internal abstract class Field<T> : XKQ<T>, ICloneable where T : OHL.KTL, new()
        {
            protected Field(T record)
                : base(record)
            {
            }

            public int NL
            {
                get { return QT.Id; }
                set { QT.Id = value; }
            }

            public object Clone()
            {
                return MemberwiseClone();
            }
        }

        /// <summary>The contact's membership of a group (its id; IB names the group).</summary>
        internal class GroupLink : Field<OHL.FTL>, QMP
        {
            private BackupContact contact;

            public GroupLink(BackupContact contact, OHL.FTL record)
                : base(record)
            {
                this.contact = contact;
            }

            public int EO
            {
                get { return QT.GroupId; }
                set { QT.GroupId = value; }
            }

            public string IB
            {
                get
                {
                    FRP group = contact.owner.JU.BO.UQ(QT.GroupId);
                    return group != null ? group.IB : null;
                }
            }
        }

        internal class LabeledValue : Field<OHL.LHL>, VMP
        {
            public LabeledValue(OHL.LHL record) : base(record) { }
            public string IB { get { return QT.Name; } set { QT.Name = value; } }
            public string KO { get { return QT.Value; } set { QT.Value = value; } }
            public int FO { get { return QT.Primary; } set { QT.Primary = value; } }
        }

        internal class IMAddress : Field<OHL.WHL>, OMP
        {
            public IMAddress(OHL.WHL record) : base(record) { }
            public string IB { get { return QT.Name; } set { QT.Name = value; } }
            public string KO { get { return QT.Value; } set { QT.Value = value; } }
            public int FO { get { return QT.Primary; } set { QT.Primary = value; } }
            public string CO { get { return QT.ServiceProvider; } set { QT.ServiceProvider = value; } }
        }

        internal class PostalAddress : Field<OHL.QHL>, SMP
        {
            public PostalAddress(OHL.QHL record) : base(record) { }
            public string IB { get { return QT.Name; } set { QT.Name = value; } }
            public string LP { get { return QT.Country; } set { QT.Country = value; } }
            public string WP { get { return QT.Province; } set { QT.Province = value; } }
            public string BP { get { return QT.City; } set { QT.City = value; } }
            public string VP { get { return QT.Street; } set { QT.Street = value; } }
            public string UO { get { return QT.Address; } set { QT.Address = value; } }
            public string OP { get { return QT.PostalCode; } set { QT.PostalCode = value; } }
            public string PP { get { return QT.POBox; } set { QT.POBox = value; } }
            public string SP { get { return QT.ExtendedData; } set { QT.ExtendedData = value; } }
        }

        internal class Organization : Field<OHL.BHL>, NMP
        {
            public Organization(OHL.BHL record) : base(record) { }
            public string IB { get { return QT.Name; } set { QT.Name = value; } }
            public string IP { get { return QT.Company; } set { QT.Company = value; } }
            public string NP { get { return QT.Department; } set { QT.Department = value; } }
            public string RP { get { return QT.Job; } set { QT.Job = value; } }
            public string DW { get { return QT.Title; } set { QT.Title = value; } }
            public string MP { get { return QT.Symbol; } set { QT.Symbol = value; } }
            public string JP { get { return QT.CompanyPronunciation; } set { QT.CompanyPronunciation = value; } }
            public string AP { get { return QT.OfficeLocation; } set { QT.OfficeLocation = value; } }
        }

        internal class TextValue : Field<OHL.UTL>, PMP
        {
            public TextValue(OHL.UTL record) : base(record) { }
            public string KO { get { return QT.Value; } set { QT.Value = value; } }
        }

        internal class DateValue : Field<OHL.VHL>, WMP
        {
            public DateValue(OHL.VHL record) : base(record) { }
            public string IB { get { return QT.Name; } set { QT.Name = value; } }
            public DateTime KO { get { return ZZL.Z(QT.Value); } set { QT.Value = ZZL.I(value); } }
        }

        /// <summary>
        /// The values of one kind: the stored records become its items, a new value gets the
        /// next id of the list.
        /// </summary>
        internal abstract class FieldList<TItem, TData, TRecord> : DataItemList<TItem, TData>, MRP<TData>
            where TItem : Field<TRecord>, TData
            where TData : DMP
            where TRecord : OHL.KTL, new()
        {
            private int lastId;

            protected void Load(TRecord[] records)
            {
                if (records != null)
                {
                    foreach (TRecord record in records)
                    {
                        TItem item = Create(record);
                        ListAdd(item);
                        item.DH();
                        lastId = Math.Max(lastId, record.Id);
                    }
                }
            }

            protected abstract TItem Create(TRecord record);

            public TItem New()
            {
                TItem item = Create(new TRecord());
                item.NL = ++lastId;
                Add(item);
                return item;
            }

            public TData Z()
            {
                return New();
            }

            public TData UQ(int id)
            {
                foreach (TData item in (IEnumerable<TData>)this)
                {
                    if (item.NL == id)
                        return item;
                }
                return default(TData);
            }
        }

        /// <summary>Values with a name (label): a new one can be given its name or label number.</summary>
        internal abstract class NamedList<TItem, TData, TRecord> : FieldList<TItem, TData, TRecord>, ARP<TData>
            where TItem : Field<TRecord>, TData
            where TData : LMP
            where TRecord : OHL.KTL, new()
        {
            public TData Z(string name)
            {
                TItem item = New();
                item.IB = name;
                return item;
            }

            public TData Z(int label)
            {
                return Z(label.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
        }

        /// <summary>Named values with a text value (phone numbers, emails, IM addresses...).</summary>
        internal abstract class ValueList<TItem, TData, TRecord> : NamedList<TItem, TData, TRecord>, TRP<TData>
            where TItem : Field<TRecord>, TData
            where TData : VMP
            where TRecord : OHL.KTL, new()
        {
            public TData Z(string name, string value)
            {
                TData item = Z(name);
                item.KO = value;
                return item;
            }

            public TData Z(int label, string value)
            {
                TData item = Z(label);
                item.KO = value;
                return item;
            }
        }

        internal class LabeledValueList : ValueList<LabeledValue, VMP, OHL.LHL>, HRP
        {
            public LabeledValueList(OHL.LHL[] records) { Load(records); }
            protected override LabeledValue Create(OHL.LHL record) { return new LabeledValue(record); }
        }

        internal class IMAddressList : ValueList<IMAddress, OMP, OHL.WHL>, ZRP
        {
            public IMAddressList(OHL.WHL[] records) { Load(records); }
            protected override IMAddress Create(OHL.WHL record) { return new IMAddress(record); }
        }

        internal class PostalAddressList : NamedList<PostalAddress, SMP, OHL.QHL>, KRP
        {
            public PostalAddressList(OHL.QHL[] records) { Load(records); }
            protected override PostalAddress Create(OHL.QHL record) { return new PostalAddress(record); }
        }

        internal class OrganizationList : NamedList<Organization, NMP, OHL.BHL>, YRP
        {
            public OrganizationList(OHL.BHL[] records) { Load(records); }
            protected override Organization Create(OHL.BHL record) { return new Organization(record); }
        }

        internal class DateValueList : NamedList<DateValue, WMP, OHL.VHL>, ERP
        {
            public DateValueList(OHL.VHL[] records) { Load(records); }
            protected override DateValue Create(OHL.VHL record) { return new DateValue(record); }
        }

        internal class TextValueList : FieldList<TextValue, PMP, OHL.UTL>, GRP
        {
            public TextValueList(OHL.UTL[] records) { Load(records); }
            protected override TextValue Create(OHL.UTL record) { return new TextValue(record); }

            public PMP Z(string value)
            {
                TextValue item = New();
                item.KO = value;
                return item;
            }
        }

        internal class GroupLinkList : FieldList<GroupLink, QMP, OHL.FTL>, JRP
        {
            private BackupContact contact;

            public GroupLinkList(BackupContact contact, OHL.FTL[] records)
            {
                this.contact = contact;
                Load(records);
            }

            protected override GroupLink Create(OHL.FTL record)
            {
                return new GroupLink(contact, record);
            }

            public QMP Z(int groupId)
            {
                GroupLink item = New();
                item.EO = groupId;
                return item;
            }

            public bool Contains(int groupId)
            {
                foreach (GroupLink item in (IEnumerable<QMP>)this)
                {
                    if (item.EO == groupId)
                        return true;
                }
                return false;
            }
        }
    }
}
