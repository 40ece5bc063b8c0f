/*
 * Describes one resource configuration: device fields such as locale, density, screen layout and
 * input, plus a qualifier string that the full constructor builds from them once. That string is
 * also the object's identity, because Equals and GetHashCode use it alone, so the dictionaries in
 * PackageDesc and TypeStruct treat configurations with equal text as one key. The parameterless
 * constructor gives the default configuration, whose string is empty.
 */
using System;
using System.Text;

namespace A
{
    public class ResConfigFlags
    {
        private string qualifiers;

        /// <summary>
        /// Shared by all instances and never reset, so each invalid configuration gets its own
        /// -other-N suffix and stays unequal to every other.
        /// </summary>
        private static int invalidCount;

        public short mcc;

        public short mnc;

        /// <summary>
        /// Language and country: a first character of '\0' means unset, which BuildQualifiers
        /// checks.
        /// </summary>
        public char[] language;

        public char[] country;

        public byte orientation;

        public byte touchscreen;

        public short density;

        public byte keyboard;

        public byte navigation;

        public byte inputFlags;

        public short screenWidth;

        public short screenHeight;

        public short sdkVersion;

        public byte screenLayout;

        public byte uiMode;

        /// <summary>
        /// Set when a field was out of range or the caller passed others as true; it adds the
        /// -other-N suffix.
        /// </summary>
        public bool isInvalid;

        public const byte ORIENTATION_ANY = 0;

        public const byte ORIENTATION_PORT = 1;

        public const byte ORIENTATION_LAND = 2;

        public const byte ORIENTATION_SQUARE = 3;

        public const byte TOUCHSCREEN_ANY = 0;

        public const byte TOUCHSCREEN_NOTOUCH = 1;

        public const byte TOUCHSCREEN_STYLUS = 2;

        public const byte TOUCHSCREEN_FINGER = 3;

        public const short DENSITY_DEFAULT = 0;

        public const short DENSITY_LOW = 120;

        public const short DENSITY_MEDIUM = 160;

        public const short DENSITY_HIGH = 240;

        public const short DENSITY_XHIGH = 320;

        public const short DENSITY_NONE = -1;

        public const byte KEYBOARD_ANY = 0;

        public const byte KEYBOARD_NOKEYS = 1;

        public const byte KEYBOARD_QWERTY = 2;

        public const byte KEYBOARD_12KEY = 3;

        public const byte NAVIGATION_ANY = 0;

        public const byte NAVIGATION_NONAV = 1;

        public const byte NAVIGATION_DPAD = 2;

        public const byte NAVIGATION_TRACKBALL = 3;

        public const byte NAVIGATION_WHEEL = 4;

        /// <summary>
        /// inputFlags packs two fields: bits 0-1 hold the keys-hidden state and bits 2-3 (mask 12)
        /// the navigation-hidden state.
        /// </summary>
        public const byte MASK_KEYSHIDDEN = 3;

        public const byte KEYSHIDDEN_ANY = 0;

        public const byte KEYSHIDDEN_NO = 1;

        public const byte KEYSHIDDEN_YES = 2;

        public const byte KEYSHIDDEN_SOFT = 3;

        public const byte MASK_NAVHIDDEN = 12;

        public const byte NAVHIDDEN_ANY = 0;

        public const byte NAVHIDDEN_NO = 4;

        public const byte NAVHIDDEN_YES = 8;

        /// <summary>
        /// screenLayout keeps the size in its low four bits and the long flag in bits 4-5 (mask
        /// 48); uiMode splits type and night mode the same way.
        /// </summary>
        public const byte MASK_SCREENSIZE = 15;

        public const byte SCREENSIZE_ANY = 0;

        public const byte SCREENSIZE_SMALL = 1;

        public const byte SCREENSIZE_NORMAL = 2;

        public const byte SCREENSIZE_LARGE = 3;

        public const byte SCREENSIZE_XLARGE = 4;

        public const byte MASK_SCREENLONG = 48;

        public const byte SCREENLONG_ANY = 0;

        public const byte SCREENLONG_NO = 16;

        public const byte SCREENLONG_YES = 32;

        public const byte MASK_UI_MODE_TYPE = 15;

        public const byte UI_MODE_TYPE_ANY = 0;

        public const byte UI_MODE_TYPE_NORMAL = 1;

        public const byte UI_MODE_TYPE_DESK = 2;

        public const byte UI_MODE_TYPE_CAR = 3;

        public const byte MASK_UI_MODE_NIGHT = 48;

        public const byte UI_MODE_NIGHT_ANY = 0;

        public const byte UI_MODE_NIGHT_NO = 16;

        public const byte UI_MODE_NIGHT_YES = 32;

        /// <summary>
        /// All fields are zero and language and country hold '\0', which is exactly the input for
        /// which BuildQualifiers would return an empty string, so setting qualifiers to empty
        /// directly gives the same result.
        /// </summary>
        public ResConfigFlags()
        {
            this.mcc = 0;
            this.mnc = 0;
            this.language = new char[2];
            this.country = new char[2];
            this.orientation = 0;
            this.touchscreen = 0;
            this.density = 0;
            this.keyboard = 0;
            this.navigation = 0;
            this.inputFlags = 0;
            this.screenWidth = 0;
            this.screenHeight = 0;
            this.sdkVersion = 0;
            this.screenLayout = 0;
            this.uiMode = 0;
            this.isInvalid = false;
            this.qualifiers = string.Empty;
        }

        public ResConfigFlags(short mcc, short mnc, char[] language, char[] country, byte orientation, byte touchscreen, short density, byte keyboard, byte navigation, byte inputFlags, short screenWidth, short screenHeight, short sdkVersion, byte screenLayout, byte uiMode, bool others)
        {
            // Out-of-range values are reset to 0 and mark the configuration invalid, so it still
            // gets its own qualifier string instead of merging with another. For example
            // orientation 5 becomes 0 with others set to true.
            if (orientation < 0 || orientation > 3)
            {
                orientation = 0;
                others = true;
            }
            if (touchscreen < 0 || touchscreen > 3)
            {
                touchscreen = 0;
                others = true;
            }
            // Only values below -1 are reset. -1 prints as -nodpi, and unlisted values print as
            // their number, so 213 gives -213dpi.
            if (density < -1)
            {
                density = 0;
                others = true;
            }
            if (keyboard < 0 || keyboard > 3)
            {
                keyboard = 0;
                others = true;
            }
            if (navigation < 0 || navigation > 4)
            {
                navigation = 0;
                others = true;
            }
            this.mcc = mcc;
            this.mnc = mnc;
            this.language = language;
            this.country = country;
            this.orientation = orientation;
            this.touchscreen = touchscreen;
            this.density = density;
            this.keyboard = keyboard;
            this.navigation = navigation;
            this.inputFlags = inputFlags;
            this.screenWidth = screenWidth;
            this.screenHeight = screenHeight;
            this.sdkVersion = sdkVersion;
            this.screenLayout = screenLayout;
            this.uiMode = uiMode;
            this.isInvalid = others;
            // The string is computed only here; later changes to the public fields do not update
            // it, Equals or GetHashCode.
            this.qualifiers = this.BuildQualifiers();
        }

        /// <summary>
        /// Builds the qualifier string in a fixed order. For example, language "en", country "US"
        /// and density 240 give "-en-rUS-hdpi", and mcc 310 gives "-mcc310".
        /// </summary>
        private string BuildQualifiers()
        {
            StringBuilder stringBuilder = new StringBuilder();
            if (this.mcc != 0)
            {
                // mcc is zero-padded to three digits, so 1 gives -mcc001; mnc is written only when
                // mcc is set, and without padding.
                stringBuilder.Append("-mcc").Append(string.Format("{0:D3}", this.mcc));
                if (this.mnc != 0)
                {
                    stringBuilder.Append("-mnc").Append(this.mnc);
                }
            }
            if (this.language[0] != '\0')
            {
                // A country is written only after a language, with an r prefix, as in -fr-rCA.
                stringBuilder.Append('-').Append(this.language);
                if (this.country[0] != '\0')
                {
                    stringBuilder.Append("-r").Append(this.country);
                }
            }
            // Qualifiers are appended in a fixed order: mcc and mnc, locale, size, long,
            // orientation, ui mode type, night, density, touchscreen, key state, keyboard,
            // navigation state, navigation, dimensions, version, then the invalid suffix. Equals
            // compares this text, so a change in order changes which configurations count as
            // equal.
            switch (this.screenLayout & 15)
            {
                case 1:
                    stringBuilder.Append("-small");
                    break;
                case 2:
                    stringBuilder.Append("-normal");
                    break;
                case 3:
                    stringBuilder.Append("-large");
                    break;
                case 4:
                    stringBuilder.Append("-xlarge");
                    break;
            }
            // Bits 4-5: 16 gives -notlong and 32 gives -long, while 48 matches no case and adds
            // nothing.
            switch (this.screenLayout & 48)
            {
                case 16:
                    stringBuilder.Append("-notlong");
                    break;
                case 32:
                    stringBuilder.Append("-long");
                    break;
            }
            switch (this.orientation)
            {
                case 1:
                    stringBuilder.Append("-port");
                    break;
                case 2:
                    stringBuilder.Append("-land");
                    break;
                case 3:
                    stringBuilder.Append("-square");
                    break;
            }
            // UI mode type 1 adds nothing, the same as 0.
            switch (this.uiMode & 15)
            {
                case 2:
                    stringBuilder.Append("-desk");
                    break;
                case 3:
                    stringBuilder.Append("-car");
                    break;
            }
            switch (this.uiMode & 48)
            {
                case 16:
                    stringBuilder.Append("-notnight");
                    break;
                case 32:
                    stringBuilder.Append("-night");
                    break;
            }
            switch (this.density)
            {
                case 0:
                    break;
                case -1:
                    stringBuilder.Append("-nodpi");
                    break;
                case 120:
                    stringBuilder.Append("-ldpi");
                    break;
                case 160:
                    stringBuilder.Append("-mdpi");
                    break;
                case 240:
                    stringBuilder.Append("-hdpi");
                    break;
                case 320:
                    stringBuilder.Append("-xhdpi");
                    break;
                default:
                    stringBuilder.Append('-').Append(this.density).Append("dpi");
                    break;
            }
            // Touchscreen, keyboard and navigation print only for their listed non-zero values; 0
            // adds nothing.
            switch (this.touchscreen)
            {
                case 1:
                    stringBuilder.Append("-notouch");
                    break;
                case 2:
                    stringBuilder.Append("-stylus");
                    break;
                case 3:
                    stringBuilder.Append("-finger");
                    break;
            }
            // The low two bits of inputFlags give the key state, so 3 prints -keyssoft.
            switch (this.inputFlags & 3)
            {
                case 1:
                    stringBuilder.Append("-keysexposed");
                    break;
                case 2:
                    stringBuilder.Append("-keyshidden");
                    break;
                case 3:
                    stringBuilder.Append("-keyssoft");
                    break;
            }
            switch (this.keyboard)
            {
                case 1:
                    stringBuilder.Append("-nokeys");
                    break;
                case 2:
                    stringBuilder.Append("-qwerty");
                    break;
                case 3:
                    stringBuilder.Append("-12key");
                    break;
            }
            // Bits 2-3 of inputFlags: 4 gives -navexposed and 8 gives -navhidden, while 12 adds
            // nothing.
            switch (this.inputFlags & 12)
            {
                case 4:
                    stringBuilder.Append("-navexposed");
                    break;
                case 8:
                    stringBuilder.Append("-navhidden");
                    break;
            }
            switch (this.navigation)
            {
                case 1:
                    stringBuilder.Append("-nonav");
                    break;
                case 2:
                    stringBuilder.Append("-dpad");
                    break;
                case 3:
                    stringBuilder.Append("-trackball");
                    break;
                case 4:
                    stringBuilder.Append("-wheel");
                    break;
            }
            // Dimensions appear only when both are set, larger first, so 480 by 800 and 800 by 480
            // both give -800x480.
            if (this.screenWidth != 0 && this.screenHeight != 0)
            {
                if (this.screenWidth > this.screenHeight)
                {
                    stringBuilder.Append(string.Format("-{0}x{1}", this.screenWidth, this.screenHeight));
                }
                else
                {
                    stringBuilder.Append(string.Format("-{0}x{1}", this.screenHeight, this.screenWidth));
                }
            }
            // The version suffix is added only above the version implied by the other qualifiers.
            // With density 240, sdkVersion 4 adds nothing, but sdkVersion 5 gives -v5.
            if (this.sdkVersion > this.GetNaturalSdkVersion())
            {
                stringBuilder.Append("-v").Append(this.sdkVersion);
            }
            if (this.isInvalid)
            {
                // The post-increment gives each invalid configuration a unique suffix: the first
                // gets -other-0 and the next -other-1.
                stringBuilder.Append(string.Format("-other-{0}", ResConfigFlags.invalidCount++));
            }
            return stringBuilder.ToString();
        }

        private short GetNaturalSdkVersion()
        {
            // Any ui mode bits imply version 8, and screen layout or density imply 4; otherwise
            // the value is 0. BuildQualifiers compares sdkVersion against this.
            if ((this.uiMode & 63) != 0)
            {
                return 8;
            }
            if ((this.screenLayout & 63) != 0 || this.density != 0)
            {
                return 4;
            }
            return 0;
        }

        public string GetQualifiers()
        {
            return this.qualifiers;
        }

        public override string ToString()
        {
            // An empty qualifier string prints as DEFAULT, which is also the key ApkInfo stores
            // for the default icon.
            return this.GetQualifiers().Equals(string.Empty) ? "DEFAULT" : this.GetQualifiers();
        }

        /// <summary>
        /// Two configurations are equal when their qualifier text is, so equal chunks share one
        /// ResConfig and key.
        /// </summary>
        public override bool Equals(object obj)
        {
            ResConfigFlags other = obj as ResConfigFlags;
            return other != null && this.qualifiers.Equals(other.qualifiers);
        }

        public override int GetHashCode()
        {
            // Hashes the same text that Equals compares, which keeps the two consistent for
            // dictionary keys.
            return this.qualifiers.GetHashCode();
        }
    }
}
