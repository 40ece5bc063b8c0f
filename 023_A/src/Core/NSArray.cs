using System.Collections;

namespace ZALRELIN.Serialization
{
    /// <summary>
    /// A property-list array: an ordered list of values of any plist kind.
    /// </summary>
    public class NSArray : ArrayList
    {
        public NSArray()
        {
        }

        public NSArray(int capacity) : base(capacity)
        {
        }

        public NSArray(ICollection values) : base(values)
        {
        }
    }
}
