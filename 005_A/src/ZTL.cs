/*
 * Data records for contacts. Four containers hold arrays of labels, groups, accounts and contacts,
 * and OHL describes one contact. All contact details are nested classes derived from KTL, so each
 * entry has its own Id. On top of that they add a group id, a free value, a named and labelled
 * value with a Primary marker, or a date.
 */
using System;
using System.ComponentModel;
using ZALRELIN.Device;

namespace A
{
    #region Data

    internal class ZTL
    {
        public XHL[] Labels;
    }

    internal class GTL
    {
        public SHL[] Groups;
    }

    internal class YTL
    {
        public PHL[] Accounts;
    }

    internal class ETL
    {
        public OHL[] Contacts;
    }

    internal class OHL : NKQ
    {
        /// <summary>
        /// Shared base for every nested detail, giving each one its own Id.
        /// </summary>
        internal class KTL : NKQ
        {
            public int Id;
        }

        internal class FTL : KTL
        {
            public int GroupId;
        }

        internal class UTL : KTL
        {
            public string Value;
        }

        internal class DHL : KTL
        {
            public string Name;
        }

        /// <summary>
        /// Labelled value used for emails, phone numbers, websites and SIP entries, and extended by
        /// WHL, QHL and BHL; Primary is an int, not a bool.
        /// </summary>
        internal class LHL : DHL
        {
            public string LabelName;
            public string Value;
            public int Primary;
        }

        internal class WHL : LHL
        {
            public string ServiceProvider;
        }

        internal class QHL : LHL
        {
            public string Country;
            public string Province;
            public string City;
            public string Street;
            public string Address;
            public string PostalCode;
            public string POBox;
            public string ExtendedData;
        }

        internal class BHL : LHL
        {
            public string Company;
            public string Department;
            public string Job;
            public string Title;
            public string Symbol;
            public string CompanyPronunciation;
            public string OfficeLocation;
        }

        internal class VHL : DHL
        {
            public DateTime Value;
        }

        public int Id;
        public string AccountName;
        public string AccountType;

        public string GivenName;
        public string MiddleName;
        public string FamilyName;

        public string FullName;
        public string FormalName;

        /// <summary>
        /// When written with XmlSerializer this byte array becomes base64 text, and it is kept
        /// apart from the string Picture field.
        /// </summary>
        public byte[] PictureData;

        public string Picture;
        public string RingTone;

        /// <summary>
        /// When written with XmlSerializer, a timestamp equal to its default is left out of the
        /// XML.
        /// </summary>
        [DefaultValue(typeof(DateTime), "")]
        public DateTime CreateTime;
        [DefaultValue(typeof(DateTime), "")]
        public DateTime ModifiedTime;

        public string Prefix;
        public string Suffix;

        public string GivenPronunciation;
        public string FamilyPronunciation;
        public string MiddlePronunciation;

        public bool Favorited;

        public FTL[] Groups;
        public LHL[] Emails;
        public LHL[] PhoneNumbers;
        public WHL[] IMAddresses;
        public QHL[] Addresses;
        public BHL[] Organizations;
        public LHL[] Websites;
        public UTL[] NickNames;
        public UTL[] Notes;
        public LHL[] Sips;
        public VHL[] Dates;
    }
    #endregion
}
