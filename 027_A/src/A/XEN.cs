using System.Collections.Generic;

namespace A
{
    /// <summary>Copies a collection (the keys or values of an INI section) into a new array.</summary>
    public static class XEN
    {
        public static T[] I<T>(ICollection<T> items)
        {
            T[] array = new T[items.Count];
            items.CopyTo(array, 0);
            return array;
        }
    }
}
