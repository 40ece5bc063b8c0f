/*
 * Battery-state enum whose Unknown is 0, so default(MXP) is Unknown; OXP.BatteryStatus returns it.
 */
namespace A
{
    public enum MXP {
        Unknown = 0,
        Charging = 1,
        DisCharging = 2,
        NotCharging = 3,
        Full = 4
    }
}
