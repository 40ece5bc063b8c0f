namespace A
{
    using System.Collections.Generic;

    /// <summary>
    /// A task made of other tasks (QAN, VAN); RV holds them.
    /// </summary>
    public interface IJN
    {
        ICollection<XJN> RV { get; }
    }
}
