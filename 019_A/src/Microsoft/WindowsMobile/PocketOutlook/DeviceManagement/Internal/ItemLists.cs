/*
 * Declares lookup lists that extend IList<T> with Find by id and by name, and an event-instance
 * list that also needs a date to find an entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.WindowsMobile.PocketOutlook.DeviceManagement.Internal
{
    public interface IItemList<T> : IReadOnlyItemList<T>, IList<T>, ICollection<T>, IEnumerable<T>, IEnumerable where T : IListItem
    {
        T Find(int id);
        T Find(string name);
    }

    public interface IEventList : IItemList<IEventInstance>, IReadOnlyItemList<IEventInstance>, IList<IEventInstance>, ICollection<IEventInstance>, IEnumerable<IEventInstance>, IEnumerable
    {
        /// <summary>
        /// Recurring events can share an id or name, so these overloads take a date to pick one
        /// occurrence.
        /// </summary>
        IEventInstance Find(string name, DateTime date);
        IEventInstance Find(int id, DateTime date);
    }
}
