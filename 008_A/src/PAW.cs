/*
 * Helpers over EAW sources. Three getters read a text property from the GAW that DHW.I yields, or
 * return an empty string when there is none. bs wraps COM objects in OAW and passes managed
 * objects and null through unchanged.
 */
using System.Runtime.InteropServices;
namespace A
{
    [YYN]
    public static class PAW
    {
        [YYN]
        public static string I(EAW source)
        {
            GAW info = DHW.I(source);
            if (info != null)
            {
                return info.TL;
            }
            return string.Empty;
        }
        [YYN]
        public static string Z(EAW source)
        {
            GAW info = DHW.I(source);
            if (info != null)
            {
                return info.AL;
            }
            return string.Empty;
        }
        [YYN]
        public static string DL(EAW source)
        {
            GAW info = DHW.I(source);
            if (info != null)
            {
                return info.HL;
            }
            return string.Empty;
        }

        [YYN]
        public static EAW bs(EAW source)
        {
            EAW result = source;
            if (source != null)
            {
                // Only a runtime callable wrapper gets the OAW wrapper, so its release on dispose
                // goes through XJW.
                if (Marshal.IsComObject(source))
                {
                    result = new OAW(source);
                }
            }
            return result;
        }
    }
}
