/*
 * Holds an ordered list of KJW entries that callers add to and remove from; Items exposes that
 * same live list, not a copy.
 */
using System.Collections.Generic;
namespace A
{
    public class EJW
    {
        private List<KJW> items;

        // Methods
        public EJW()
        {
            this.items = new List<KJW>();
        }

        public void I(KJW factory)
        {
            this.items.Add(factory);
        }

        public void Z(KJW factory)
        {
            this.items.Remove(factory);
        }

        // Properties
        public List<KJW> Items
        {
            get
            {
                return this.items;
            }
        }
    }
}
