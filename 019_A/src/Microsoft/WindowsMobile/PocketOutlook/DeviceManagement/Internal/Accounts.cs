/*
 * Declares the contracts for device accounts and for bookmarks. A collection adds accounts and
 * looks them up by id or by name within an AccountScope. A read-only view gives one account's
 * names, provider and default flag, and a bookmark is an editable device item with a settable name
 * and URL.
 */
using System;
using System.Collections;

namespace Microsoft.WindowsMobile.PocketOutlook.DeviceManagement.Internal
{
    public interface IAccountCollection : ICollection, IEnumerable
    {
        IAccount Add(int id, string name, string displayName, AccountScope scope, AccountOptions options);
        /// <summary>
        /// Both Find overloads take the scope as well as the key, so the same id or name can be
        /// looked up separately in each scope.
        /// </summary>
        IAccount Find(int id, AccountScope scope);
        IAccount Find(string name, AccountScope scope);
        /// <summary>
        /// FindAll returns an array for one scope, while the indexer reaches entries by position.
        /// </summary>
        IAccount[] FindAll(AccountScope scope);
        IAccount this[int index]
        {
            get;
        }
    }

    public interface IAccountInfo
    {
        string Name
        {
            get;
        }
        string DisplayName
        {
            get;
        }
        AccountProvider Type
        {
            get;
        }
        bool IsDefault
        {
            get;
        }
    }

    public interface IBookmark : IDeviceItem, IEditable
    {
        string Name
        {
            get;
            set;
        }
        string Url
        {
            get;
            set;
        }
    }
}
