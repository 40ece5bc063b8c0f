/*
 * Declares the contact contracts: contact type and field-kind enums, a read-only contact view, an
 * editable collection of contact fields, and an address list that builds entries from street,
 * city, region and postal code.
 */
using System;
using System.Collections;

namespace Microsoft.WindowsMobile.PocketOutlook.DeviceManagement.Internal
{
    public enum ContactType
    {
        /// <summary>
        /// Normal and Customer are both 0, so a default ContactType equals both names and ToString
        /// may show either.
        /// </summary>
        Normal = 0,
        Customer = 0,
        Smart = 1,
    }

    /// <summary>
    /// Field kinds combine by OR; Phone | Email is 6.
    /// </summary>
    [Flags]
    public enum ContactFields
    {
        None = 0,
        Phone = 2,
        Email = 4,
        Address = 8,
    }

    public interface IContact : INamedEntry, IEntry, IDeviceItem, IRemoteItem
    {
        ContactType Type
        {
            get;
        }
        bool HasPhone
        {
            get;
        }
        bool HasEmail
        {
            get;
        }
        bool HasAddress
        {
            get;
        }
        bool IsFavorite
        {
            get;
        }
        /// <summary>
        /// A photo is exposed three ways: as an untyped Photo object, as PhotoData bytes and as
        /// Thumbnail bytes.
        /// </summary>
        object Photo
        {
            get;
        }
        int TimesContacted
        {
            get;
        }
        DateTime Created
        {
            get;
        }
        DateTime LastModified
        {
            get;
        }
        byte[] PhotoData
        {
            get;
        }
        byte[] Thumbnail
        {
            get;
        }
        IContactFieldCollection Items
        {
            get;
        }
        /// <summary>
        /// IsReadOnly is reported by the contact, and nothing in this interface blocks edits
        /// through Items when it is true.
        /// </summary>
        bool IsReadOnly
        {
            get;
        }
    }

    /// <summary>
    /// Find and ContainsValue work from a raw value, while Contains and Remove take the field
    /// object itself.
    /// </summary>
    public interface IContactFieldCollection : ICollection, IEnumerable
    {
        IContactField Add(object value);
        IContactField Find(object value);
        bool Contains(IContactField field);
        void Clear();
        bool Remove(IContactField field);
        void RemoveAt(int index);
        bool ContainsValue(object value);
        IContactField this[int index]
        {
            get;
        }
    }

    public interface IAddressList : ICollection, IItemCollection, IEnumerable, IChangeNotifier, IRefreshable, ILoadable
    {
        /// <summary>
        /// An address is added from four strings, and the new entry is returned so the caller can
        /// use it at once.
        /// </summary>
        IAddress Add(string street, string city, string region, string postalCode);
        IAddress this[int index]
        {
            get;
        }
    }
}
