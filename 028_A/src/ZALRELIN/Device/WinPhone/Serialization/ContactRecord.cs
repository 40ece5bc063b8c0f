/*
 * ContactContent wraps an array of ContactRecord. Each ContactRecord holds a contact's
 * single-valued fields, such as its name parts, pronunciations, account, picture, ringtone, times
 * and favourite flag. Values a contact can have several of are stored as arrays of the nested
 * property records, with one array per kind. The nested classes form an inheritance chain, so
 * every property record has an Id. Named records add a Name, normal ones add a label, a value and
 * a Primary number, and addresses, organizations, IM addresses and dates each add their own
 * fields.
 */
using System;
using System.Xml.Serialization;

namespace ZALRELIN.Device.WinPhone.Serialization
{
    internal class ContactContent
    {
        public ContactRecord[] Contacts;
    }

    internal class ContactRecord : A.NKQ
    {
        #region Basic Fileds

        public int Id;

        public string AccountName;

        public string AccountType;

        public string GivenName;
        public string MiddleName;
        public string FamilyName;

        public string FullName;

        public string FormalName;

        /// <summary>
        /// The picture can be carried as raw bytes in PictureData, as a string in Picture, or both.
        /// </summary>
        public byte[] PictureData;
        public string Picture;

        public string RingTone;

        public DateTime CreateTime;
        public DateTime ModifiedTime;

        public string Prefix;
        public string Suffix;
        public string GivenPronunciation;
        public string FamilyPronunciation;
        public string MiddlePronunciation;

        public bool Favorited;

        #endregion

        #region Custom Struct

        /// <summary>
        /// The root of the nested property records. Every subclass inherits Id from here.
        /// </summary>
        internal class PropertyRecord : A.NKQ
        {
            public int Id;
        }

        internal class GroupPropertyRecord : PropertyRecord
        {
            public int GroupId;
        }

        internal class StringPropertyRecord : PropertyRecord
        {
            public string Value;
        }

        internal class NamedPropertyRecord : PropertyRecord
        {
            public string Name;
        }

        /// <summary>
        /// Shared by emails, phone numbers, websites and Sips. Primary is an int, not a bool, and
        /// the code here doesn't limit which values it may take.
        /// </summary>
        internal class NormalPropertyRecord : NamedPropertyRecord
        {
            public string LabelName;
            public string Value;
            public int Primary;
        }

        internal class IMAddressPropertyRecord : NormalPropertyRecord
        {
            public string ServiceProvider;
        }

        internal class AddressPropertyRecord : NormalPropertyRecord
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

        internal class OrganizationPropertyRecord : NormalPropertyRecord
        {
            public string Company;
            public string Department;
            public string Job;
            public string Title;
            public string Symbol;
            public string CompanyPronunciation;
            public string OfficeLocation;
        }

        /// <summary>
        /// Unlike the string-valued records, this one holds its Value as a DateTime.
        /// </summary>
        internal class DatePropertyRecord : NamedPropertyRecord
        {
            public DateTime Value;
        }

        #endregion

        /// <summary>
        /// Groups are linked by GroupId. The remaining arrays hold one record for each value of
        /// that kind.
        /// </summary>
        public GroupPropertyRecord[] Groups;

        public NormalPropertyRecord[] Emails;
        public NormalPropertyRecord[] PhoneNumbers;
        public IMAddressPropertyRecord[] IMAddresses;
        public AddressPropertyRecord[] Addresses;
        public OrganizationPropertyRecord[] Organizations;
        public NormalPropertyRecord[] Websites;
        public StringPropertyRecord[] NickNames;
        public StringPropertyRecord[] Notes;
        public NormalPropertyRecord[] Sips;
        public DatePropertyRecord[] Dates;
    }
}
