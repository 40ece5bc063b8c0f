/*
 * Turns a product type string such as "iPad1,2" into a display model name and, through an out
 * parameter, a shorter model name. The string is split at its first digit into a family part and a
 * "major,minor" number pair. Nested switches on the family, major and minor pick a label, which is
 * then joined to the family by a format string; one branch changes the format to drop the family.
 * Input with no digit before its last character is returned unchanged, with simpleModel left
 * empty.
 */
using System;

namespace ZALRELIN.Device.IOS.Protocols
{
    public class ProductTypeModelConverter
    {
        /// <summary>
        /// Holds no state, since both conversion methods are static.
        /// </summary>
        public ProductTypeModelConverter()
        {
        }

        /// <summary>
        /// Overload that discards the short model name.
        /// </summary>
        public static string ModelFromProductType(string productType)
        {
            string simpleModel;

            return ModelFromProductType(productType, out simpleModel);
        }

        /// <summary>
        /// Returns on the first digit found, so later digits never start a new family. Null or
        /// empty input comes back as it is, with simpleModel empty.
        /// </summary>
        public static string ModelFromProductType(string productType, out string simpleModel)
        {
            simpleModel = string.Empty;

            if (!string.IsNullOrEmpty(productType))
            {
                // The loop stops one character short of the end, so a digit in the last position
                // alone is never found. For example, "ab9" checks only 'a' and 'b' and comes back
                // unchanged.
                for (int i = 0; i < productType.Length - 1; i++)
                {
                    char _v = productType[i];

                    if (char.IsNumber(_v))
                    {
                        // Everything before the first digit is the family. For "iPod5,1", i is 4,
                        // familyName is "iPod" and the remainder is "5,1".
                        string familyName = productType.Substring(0, i);

                        string returnValue = string.Empty;

                        // Splitting the remainder on commas gives the major and minor numbers. Any
                        // parts beyond the second are ignored.
                        var _vt = productType.Substring(i).Split(new char[] { ',' });

                        // Both numbers stay 0 when a part is not an integer, because the TryParse
                        // results are not checked. For example, "iPhone4,x" has left 4 and right
                        // 0.
                        int left = 0, right = 0;

                        // The placeholder {0} is the family and {1} is the label. Only the iPhone
                        // major-3 branch replaces this format, with "{1}" alone.
                        string returnFormat = "{0} {1}";

                        // Without a comma there is just one part and no switch runs. returnValue
                        // then stays empty and the result is the family plus a trailing space, so
                        // "iPhone4" gives "iPhone ".
                        if (_vt.Length >= 2)
                        {
                            int.TryParse(_vt[0], out left);
                            int.TryParse(_vt[1], out right);

                            // A family matching no case, such as "Watch", falls through every
                            // case: "Watch1,1" returns "Watch " with a trailing space.
                            switch (familyName)
                            {
                                case "iProd":
                                    {
                                        // Majors 1 to 8 have labels, and any other major becomes
                                        // "Fixture N". For major 1, a minor other than 1 or 2
                                        // leaves the label empty.
                                        switch (left)
                                        {
                                            case 1:
                                                {
                                                    switch (right)
                                                    {
                                                        case 1:
                                                            returnValue = "Pro";
                                                            break;
                                                        case 2:
                                                            returnValue = "Pro Retail";
                                                            break;
                                                    }
                                                }
                                                break;
                                            case 2:
                                                returnValue = "Simulator";
                                                break;
                                            case 3:
                                                {
                                                    // case 1 and default share a body, so any minor
                                                    // except 2 and 3 gives "Fixture 3-1". The short name
                                                    // is "Fixture" for every minor, which makes
                                                    // simpleModel "iProd Fixture".
                                                    switch (right)
                                                    {
                                                        case 1:
                                                        default:
                                                            returnValue = "Fixture 3-1";
                                                            break;
                                                        case 2:
                                                            returnValue = "Fixture 3-2";
                                                            break;
                                                        case 3:
                                                            returnValue = "Fixture 3-3";
                                                            break;

                                                    }
                                                    simpleModel = "Fixture";
                                                }
                                                break;
                                            case 4:
                                                {
                                                    // Every minor gives the same label, so "iProd4,9"
                                                    // returns "iProd Emulator".
                                                    switch (right)
                                                    {
                                                        case 1:
                                                        default:
                                                            returnValue = "Emulator";
                                                            break;
                                                    }
                                                }
                                                break;
                                            case 5:
                                                {
                                                    // Only minor 3 sets its own short name. "iProd5,3"
                                                    // returns "iProd Fixture 5-3" with the short name
                                                    // "iProd Green Rat". Any minor other than 3 or 4
                                                    // gives "Ninja Rat".
                                                    switch (right)
                                                    {
                                                        case 2:
                                                        default:
                                                            returnValue = "Ninja Rat";
                                                            break;
                                                        case 3:
                                                            returnValue = "Fixture 5-3";
                                                            simpleModel = "Green Rat";
                                                            break;
                                                        case 4:
                                                            returnValue = "Fixture 5-4";
                                                            break;
                                                    }
                                                }
                                                break;
                                            case 6:
                                                {
                                                    // "iProd6,1" returns "iProd Fixture 6-1" with the
                                                    // short name "iProd Fixture". Every other minor
                                                    // gives "Daisy", and its short name equals the full
                                                    // result.
                                                    switch (right)
                                                    {
                                                        case 1:
                                                            returnValue = "Fixture 6-1";
                                                            simpleModel = "Fixture";
                                                            break;
                                                        case 2:
                                                        default:
                                                            returnValue = "Daisy";
                                                            break;
                                                    }
                                                }
                                                break;
                                            case 7:
                                                {
                                                    // Minor 2 and the default produce the same label, so
                                                    // only minor 1 differs.
                                                    switch (right)
                                                    {
                                                        case 1:
                                                            returnValue = "Skunk";
                                                            break;
                                                        case 2:
                                                            returnValue = "Audio Accessory U1";
                                                            break;
                                                        default:
                                                            returnValue = "Audio Accessory U1";
                                                            break;
                                                    }
                                                }
                                                break;
                                            case 8:
                                                {
                                                    // Minor 1 and the default share the "P1" label, so
                                                    // only minor 2 gives "P2".
                                                    switch (right)
                                                    {
                                                        case 1:
                                                            returnValue = "Auto Power Tester P1";
                                                            break;
                                                        case 2:
                                                            returnValue = "Auto Power Tester P2";
                                                            break;
                                                        default:
                                                            returnValue = "Auto Power Tester P1";
                                                            break;
                                                    }
                                                }
                                                break;
                                            // Covers major 0 (including a failed parse) and majors
                                            // above 8. For example, "iProd9,1" returns "iProd
                                            // Fixture 9".
                                            default:
                                                returnValue = String.Format("Fixture {0}", left);
                                                break;
                                        }
                                    }
                                    break;
                                case "iPod":
                                    {
                                        // The label is "Gen" plus the major, except for major 7.
                                        // "iPod5,1" gives "iPod Gen 5", while "iPod7,1" gives
                                        // "iPod 6th Gen". The minor has no effect for this family.
                                        returnValue = String.Format("Gen {0}", left);
                                        if (left == 7)
                                        {
                                            returnValue = "6th Gen";
                                        }
                                    }
                                    break;
                                case "iPhone":
                                    {
                                        switch (left)
                                        {
                                            // Major 1 leaves the label empty, so "iPhone1,2" gives
                                            // "iPhone ".
                                            case 1:
                                                returnValue = String.Empty;
                                                break;
                                            case 2:
                                                {
                                                    // These labels already begin with "iPhone", and the
                                                    // format still adds the family in front. For
                                                    // example, "iPhone2,1" returns "iPhone iPhone 3G"
                                                    // with the short name "iPhone iPhone 3g". Minors
                                                    // other than 1, 2, 3 and 5 leave the label empty.
                                                    switch (right)
                                                    {
                                                        case 1:
                                                            returnValue = "iPhone 3G";
                                                            simpleModel = "iPhone 3g";
                                                            break;
                                                        case 2:
                                                            returnValue = "iPhone 3Gs";
                                                            simpleModel = "iPhone 3g";
                                                            break;
                                                        case 3:
                                                            returnValue = "iPhone 4 (GSM)";
                                                            simpleModel = "iPhone 3g";
                                                            break;
                                                        case 5:
                                                            returnValue = "iPhone 4 (GSM Rev A)";
                                                            break;
                                                    }
                                                }
                                                break;
                                            case 3:
                                                {
                                                    // This is the only branch that switches to the "{1}"
                                                    // format. "iPhone3,1" therefore returns just "iPhone
                                                    // 4 (CDMA)", and its short name is the same.
                                                    // "iPhone3,4" keeps the family and returns "iPhone
                                                    // iPhone 4".
                                                    if (right == 4)
                                                    {
                                                        returnValue = "iPhone 4";
                                                    }
                                                    else
                                                    {
                                                        returnFormat = "{1}";
                                                        returnValue = "iPhone 4 (CDMA)";
                                                    }

                                                }
                                                break;
                                            case 4:
                                                {
                                                    // Minors 4 and 8 give "iPhone 5", and every other
                                                    // minor gives "iPhone 4S". Assigning "{0} {1}"
                                                    // repeats the value already set above.
                                                    switch (right)
                                                    {
                                                        case 1:
                                                        default:
                                                            returnFormat = "{0} {1}";
                                                            returnValue = "iPhone 4S";
                                                            break;
                                                        case 4:
                                                            returnValue = "iPhone 5";
                                                            simpleModel = "iPhone 5";
                                                            break;
                                                        case 8:
                                                            returnValue = "iPhone 5";
                                                            simpleModel = "iPhone 5";
                                                            break;
                                                    }
                                                }
                                                break;
                                            case 5:
                                                {
                                                    // Minors 1 and 2 map to "iPhone 5C". Any other
                                                    // minor, including 0 from a failed parse, maps to
                                                    // "iPhone 5S".
                                                    switch (right)
                                                    {
                                                        case 1:
                                                        case 2:
                                                            returnFormat = "{0} {1}";
                                                            returnValue = "iPhone 5C";
                                                            simpleModel = "iPhone 5C";
                                                            break;
                                                        case 3:
                                                        case 4:
                                                        default:
                                                            returnFormat = "{0} {1}";
                                                            returnValue = "iPhone 5S";
                                                            simpleModel = "iPhone 5S";
                                                            break;
                                                    }
                                                }
                                                break;
                                            case 6:
                                                // Only minors 7 and 8 get a label. "iPhone6,2"
                                                // leaves the label empty and returns "iPhone ".
                                                switch (right)
                                                {
                                                    case 7:
                                                    case 8:
                                                        returnValue = "iPhone 6";
                                                        break;
                                                }
                                                break;
                                            // Major 0 and majors 7 and above become "Fixture N",
                                            // so "iPhone7,2" returns "iPhone Fixture 7".
                                            default:
                                                returnValue = String.Format("Fixture {0}", left);
                                                break;
                                        }
                                    }
                                    break;
                                case "AppleTV":
                                    {
                                        // The family is rewritten before formatting, so
                                        // "AppleTV2,1" returns "Apple Tv Apple tv 2nd Gen". The
                                        // minor is ignored. Majors 1 and 4 and any major above 5
                                        // leave the label empty, giving "Apple Tv ".
                                        familyName = "Apple Tv";
                                        switch (left)
                                        {
                                            case 1:
                                                returnValue = String.Empty;
                                                break;
                                            case 2:
                                                returnValue = "Apple tv 2nd Gen";
                                                break;
                                            case 3:
                                                returnValue = "Apple tv 3th Gen";
                                                break;
                                            case 5:
                                                returnValue = "Apple tv 4th Gen";
                                                break;
                                        }
                                    }
                                    break;
                                case "iPad":
                                    {
                                        familyName = "iPad";
                                        // Only "iPad1,1" and "iPad1,2" get a label, returning
                                        // "iPad Model A" and "iPad Model B". Any other iPad
                                        // returns "iPad ".
                                        if (left == 1)
                                        {
                                            switch (right)
                                            {
                                                case 1:
                                                    returnValue = "Model A";
                                                    break;
                                                case 2:
                                                    returnValue = "Model B";
                                                    break;
                                            }
                                        }
                                    }
                                    break;
                            }
                        }

                        // A branch-specific short name is joined to the family with the same
                        // format. Otherwise the short name equals the returned string. Because of
                        // this, simpleModel is never empty once a digit has been found.
                        if (String.IsNullOrEmpty(simpleModel))
                        {
                            simpleModel = String.Format(returnFormat, familyName, returnValue);
                        }
                        else
                        {
                            simpleModel = String.Format(returnFormat, familyName, simpleModel);
                        }

                        return String.Format(returnFormat, familyName, returnValue);
                    }
                }
            }
            // Reached only when no digit was found before the last character.
            return productType;
        }
    }
}
