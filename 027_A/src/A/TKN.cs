using System.ComponentModel;

namespace A
{
    /// <summary>A stream that reports its progress: its kind (YL) and a progress event (EL).</summary>
    public interface TKN
    {
        HKN YL { get; }

        event ProgressChangedEventHandler EL;
    }
}
