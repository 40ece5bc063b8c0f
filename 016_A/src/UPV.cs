using System.Collections.Generic;

namespace A
{
    /// <summary>A library record's text tags by key (BDO.WF).</summary>
    internal class UPV : Dictionary<DSV, string>
    {
    }
}
