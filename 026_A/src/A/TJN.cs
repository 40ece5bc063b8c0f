namespace A
{
    using System;

    /// <summary>
    /// A task scheduler (PAN queue, EMN pool). PL is called by a task when it is done.
    /// </summary>
    public interface TJN
    {
        void I();
        void Z();
        bool DL();
        void SL();
        bool LL(AJN task);
        bool WL(AJN task);
        T SL<T>(Predicate<T> match) where T : class, AJN;
        bool QL(AJN task);
        bool BL(bool synchronous);
        void PL(AJN task);
    }
}
