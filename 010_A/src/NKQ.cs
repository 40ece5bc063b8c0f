/*
 * Base record type; Clone returns a shallow member-wise copy.
 */
using System;

namespace A
{
    public class NKQ : ICloneable
    {
        public NKQ()
        {
        }
        public virtual object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}
