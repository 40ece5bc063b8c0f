using System.Collections.Generic;
using System.Linq;
using ZALRELIN.Device;

namespace A
{
    /// <summary>
    /// A queue of items that wait for a work step (003's message service keeps its outgoing
    /// messages here while queuing is enabled): the step, given at creation, runs as a task that
    /// takes the queued items.
    /// </summary>
    public class JAN
    {
        private readonly List<object> items = new List<object>();
        private readonly OMN work;

        public JAN(OMN work, bool enabled)
        {
            this.work = work;
            this.Enabled = enabled;
        }

        /// <summary>Whether items are queued rather than handed on at once.</summary>
        public bool Enabled { get; set; }

        /// <summary>The number of queued items.</summary>
        public int DL
        {
            get { lock (items) return items.Count; }
        }

        /// <summary>Queues an item.</summary>
        public void Z(object item)
        {
            lock (items) items.Add(item);
        }

        /// <summary>Takes the queued items of the type out of the queue.</summary>
        public T[] I<T>()
        {
            lock (items)
            {
                T[] taken = items.OfType<T>().ToArray();
                items.RemoveAll(item => item is T);
                return taken;
            }
        }

        /// <summary>Starts the work step as a task.</summary>
        public XJN I(SyncCompletedHandler completed, object state)
        {
            YMN task = new YMN(string.Empty, work, state, completed, state);
            task.PL();
            return task;
        }

        /// <summary>Starts the work step when items wait; gives their number.</summary>
        public int I()
        {
            int count = DL;
            if (count > 0)
            {
                I(null, null);
            }
            return count;
        }
    }
}
