namespace A
{
    /// <summary>
    /// A task a scheduler (TJN) can hold: PB gives it to the scheduler, SB lets that scheduler
    /// start it, AB is the scheduler holding it.
    /// </summary>
    public interface AJN : XJN
    {
        TJN AB { get; }
        bool PB(TJN owner);
        bool SB(TJN owner, bool synchronously);
    }
}
