namespace A
{
    using System;

    /// <summary>Work of a task that takes one argument.</summary>
    public delegate bool ERN<T>(YMN task, T argument);

    /// <summary>Work of a task that takes two arguments.</summary>
    public delegate bool KRN<T1, T2>(YMN task, T1 first, T2 second);

    /// <summary>
    /// YV: makes a named task whose work is called with the arguments given here; the task is
    /// not started (its caller starts it or queues it).
    /// </summary>
    public partial class YMN
    {
        public static YMN YV(String name, OMN work, Object state, ZALRELIN.Device.SyncCompletedHandler completed, Object userValue)
        {
            return new YMN(name, work, state, completed, userValue);
        }

        public static YMN YV<T>(String name, ERN<T> work, T argument, ZALRELIN.Device.SyncCompletedHandler completed, Object userValue)
        {
            return new YMN(name, (task, state) => work(task, argument), null, completed, userValue);
        }

        public static YMN YV<T1, T2>(String name, KRN<T1, T2> work, T1 first, T2 second, ZALRELIN.Device.SyncCompletedHandler completed, Object userValue)
        {
            return new YMN(name, (task, state) => work(task, first, second), null, completed, userValue);
        }
    }
}
