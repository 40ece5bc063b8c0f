/*
 * Holds the parts of a person's name and builds a display string from them. The static Format
 * method picks East Asian order (title, last, first, middle, suffix) or Western order (title,
 * first, middle, last, suffix) and joins the non-empty parts with AppendPart. GetDisplayName
 * prefers an explicit display name, and FullName uses it on the struct's own fields.
 */
using System;
using System.Text;

namespace Microsoft.WindowsMobile.PocketOutlook.DeviceManagement.Internal
{
    /// <summary>
    /// The constructors turn null into the empty string, but setters store whatever they are given
    /// and default(PersonName) leaves every field null.
    /// </summary>
    public struct PersonName
    {
        private string _firstName;
        private string _middleName;
        private string _lastName;
        private string _displayName;
        private string _title;
        private string _suffix;

        /// <summary>
        /// Middle name, title and suffix are set to empty strings.
        /// </summary>
        public PersonName(string displayName, string firstName, string lastName)
            : this(displayName, firstName, string.Empty, lastName, string.Empty, string.Empty)
        {
        }

        public PersonName(string displayName, string firstName, string middleName, string lastName)
            : this(displayName, firstName, middleName, lastName, string.Empty, string.Empty)
        {
        }

        public PersonName(string displayName, string firstName, string middleName, string lastName, string title, string suffix)
        {
            _displayName = displayName != null ? displayName : string.Empty;
            _firstName = firstName != null ? firstName : string.Empty;
            _middleName = middleName != null ? middleName : string.Empty;
            _lastName = lastName != null ? lastName : string.Empty;
            _title = title != null ? title : string.Empty;
            _suffix = suffix != null ? suffix : string.Empty;
        }

        public string FirstName
        {
            get { return _firstName; }
            set { _firstName = value; }
        }

        public string MiddleName
        {
            get { return _middleName; }
            set { _middleName = value; }
        }

        public string LastName
        {
            get { return _lastName; }
            set { _lastName = value; }
        }

        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }

        public string Suffix
        {
            get { return _suffix; }
            set { _suffix = value; }
        }

        public string DisplayName
        {
            get { return _displayName; }
            set { _displayName = value; }
        }

        /// <summary>
        /// Skips null or empty parts. A space is added only when the builder is non-empty, neither
        /// side of the join is whitespace, and either suppression is off or neither this part nor
        /// the previous one is East Asian. "Mr" then "Smith" gives "Mr Smith".
        /// </summary>
        private static void AppendPart(StringBuilder builder, string part, bool noSpaceForEastAsian, bool previousIsEastAsian, bool partIsEastAsian)
        {
            if (!string.IsNullOrEmpty(part))
            {
                if (builder.Length > 0
                    && !char.IsWhiteSpace(builder[builder.Length - 1])
                    && !char.IsWhiteSpace(part[0])
                    && (!noSpaceForEastAsian || !partIsEastAsian && !previousIsEastAsian))
                {
                    builder.Append(' ');
                }
                builder.Append(part);
            }
        }

        /// <summary>
        /// Each part is tested on its own, so one East Asian part is enough to switch the whole
        /// name to East Asian order.
        /// </summary>
        public static string Format(string firstName, string middleName, string lastName, string title, string suffix, bool noSpaceForEastAsian, NameOrder order)
        {
            bool lastIsEastAsian = NameCulture.IsEastAsian(lastName);
            bool firstIsEastAsian = NameCulture.IsEastAsian(firstName);
            bool middleIsEastAsian = NameCulture.IsEastAsian(middleName);
            bool titleIsEastAsian = NameCulture.IsEastAsian(title);
            bool suffixIsEastAsian = NameCulture.IsEastAsian(suffix);
            bool anyEastAsian = lastIsEastAsian || firstIsEastAsian || middleIsEastAsian || titleIsEastAsian || suffixIsEastAsian;

            StringBuilder builder = new StringBuilder();
            // && binds tighter than ||, so the parameterless culture test applies only when order
            // is default(NameOrder) and no part or explicit order already chose East Asian.
            if (anyEastAsian || order == NameOrder.EastAsian || order == default(NameOrder) && NameCulture.IsEastAsian())
            {
                // The title is always appended first, into an empty builder, so its flags do not
                // affect spacing; each later part is compared with the flag of the field before
                // it.
                AppendPart(builder, title, false, false, titleIsEastAsian);
                AppendPart(builder, lastName, noSpaceForEastAsian, titleIsEastAsian, lastIsEastAsian);
                AppendPart(builder, firstName, noSpaceForEastAsian, lastIsEastAsian, firstIsEastAsian);
                AppendPart(builder, middleName, noSpaceForEastAsian, firstIsEastAsian, middleIsEastAsian);
                AppendPart(builder, suffix, noSpaceForEastAsian, middleIsEastAsian, suffixIsEastAsian);
            }
            else
            {
                // Western order passes false for every flag, so parts are always separated by a
                // space.
                AppendPart(builder, title, false, false, false);
                AppendPart(builder, firstName, false, false, false);
                AppendPart(builder, middleName, false, false, false);
                AppendPart(builder, lastName, false, false, false);
                AppendPart(builder, suffix, false, false, false);
            }
            return builder.ToString();
        }

        /// <summary>
        /// A non-empty displayName is returned unchanged. Otherwise the name is formatted without a
        /// title or suffix, so first "Ann", last "Lee" in Western order gives "Ann Lee".
        /// </summary>
        public static string GetDisplayName(string displayName, string firstName, string middleName, string lastName, bool noSpaceForEastAsian, NameOrder order)
        {
            if (!string.IsNullOrEmpty(displayName))
            {
                return displayName;
            }
            return Format(firstName, middleName, lastName, string.Empty, string.Empty, noSpaceForEastAsian, order);
        }

        /// <summary>
        /// Same as above, but the title and suffix are included when the name is formatted.
        /// </summary>
        public static string GetDisplayName(string displayName, string firstName, string middleName, string lastName, string title, string suffix, bool noSpaceForEastAsian, NameOrder order)
        {
            if (!string.IsNullOrEmpty(displayName))
            {
                return displayName;
            }
            return Format(firstName, middleName, lastName, title, suffix, noSpaceForEastAsian, order);
        }

        public string FullName
        {
            // The getter asks for space suppression between East Asian parts and passes
            // NameOrder.Automatic.
            get { return GetDisplayName(_displayName, _firstName, _middleName, _lastName, _title, _suffix, true, NameOrder.Automatic); }
            // The setter writes only the display name. Setting null or an empty string makes the
            // getter fall back to formatting the parts.
            set { _displayName = value; }
        }
    }
}
