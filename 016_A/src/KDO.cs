/*
 * Picks a random number in a range and passes it with the event to GFV.I. When that returns true,
 * it stops the work through EVO.I's YV or, when EVO.I gives null, the event's MW, and returns
 * false; a null event or an empty range returns true.
 */
using System;
using System.IO.Ports;
using System.Data.SQLite;
using System.Runtime.CompilerServices;

namespace A
{
    internal class KDO
    {

        public KDO()
        {

        }

        public static bool I(HFV mutualEvent, int minValue, int maxValue)
        {
            if (mutualEvent != null && maxValue >= minValue)
            {
                int localnumber;
                // Next excludes its upper bound, so 3 and 5 give 3 or 4 and equal bounds give
                // minValue. Each call is seeded from a new Guid's hash rather than the clock.
                localnumber = new Random(Guid.NewGuid().GetHashCode()).Next(minValue, maxValue);
                bool cancelled = GFV.I(mutualEvent, localnumber);

                if (cancelled == true)
                {

                    if (EVO.I(mutualEvent) != null)
                        EVO.I(mutualEvent).YV();
                    else
                        mutualEvent.MW();

                    return false;
                }
            }
            return true;
        }
    }

}
