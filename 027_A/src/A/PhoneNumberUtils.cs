/*
 * Cleans, classifies, compares and formats phone-number strings using character-by-character scans
 * and small state machines. The extract and strip methods filter a number through the
 * character-class predicates and cut it at the first ';' or ','. loseCompare matches dialable
 * characters from the end of both numbers, then accepts some leftover international or trunk
 * prefixes. strictCompare first reads an international prefix and country code with
 * matchKoreaService, compares from the end, and can fall back to loseCompare. formatNumber picks a
 * style from the leading characters and rewrites the string through its ref parameter; every
 * method is static, and the only non-constant fields are the lookup table read by
 * isValidPostDialCharacter and its bound.
 */
using System;
using System.Text;

namespace A
{
    public sealed class PhoneNumberUtils
    {
        /// <summary>
        /// The ',' and ';' characters end the network part of a number: the extract methods stop at
        /// the first of them, and extractPostDialPortion keeps everything from it onward.
        /// </summary>
        public const char ANY_NETWORK_HASH_CODE = ',';
        public const char PAUSED_PROCEEDED = ';';
        /// <summary>
        /// WAIT counts as dialable in IS_VALID_DIAL_NUMBER, and loseCompare treats it as matching
        /// any character in the other number.
        /// </summary>
        public const char WAIT = 'N';
        private const String CLIR_ON = "*31#+";
        private const String CLIR_OFF = "#31#+";
        /// <summary>
        /// toaFromString returns TOA_International for a leading '+' and TOA_Unknown otherwise;
        /// stringFromStringAndTOA reacts only to TOA_International.
        /// </summary>
        public const int TOA_International = 145;
        public const int TOA_Unknown = 129;
        private const String LOG_TAG = "PhoneNumberUtils";
        private const bool DBG = false;
        /// <summary>
        /// Style selectors for formatNumber; a leading '+' in the number overrides the default that
        /// formatNumber is given.
        /// </summary>
        public const int FORMAT_UNKNOWN = 0;
        public const int FORMAT_NANP = 1;
        public const int FORMAT_JAPAN = 2;
        /// <summary>
        /// States of the formatNanpNumber scanner, recording what kind of character came last.
        /// </summary>
        private const int NANP_STATE_DIGIT = 1;
        private const int NANP_STATE_PLUS = 2;
        private const int NANP_STATE_ONE = 3;
        private const int NANP_STATE_DASH = 4;
        private const int MIN_MATCH = 7;
        /// <summary>
        /// Lookup table and its bound, read by isValidPostDialCharacter to accept a one- or
        /// two-digit country calling code inside matchKoreaService.
        /// </summary>
        private static bool[] separatorCharDialLD;
        private static int SEPARATOR_CHAR_DIAL_LENGTH;

        ///////////////////////////
        // Constructor
        public PhoneNumberUtils()
        {
        }

        //**************************************************
        //**************************************************
        //**************************************************

        public static bool
        IS_NUMBER(char c)
        {
            // Only the ASCII digits '0' to '9' count; other Unicode digits are rejected.
            return c >= '0' && c <= '9';
        }

        /// <summary>
        /// Digits plus '*' and '#', without '+', WAIT or post-dial characters.
        /// </summary>
        public static bool
        IS_PURE_PHONE_NUMBER(char c)
        {
            return ((c >= '0' && c <= '9') || c == '*' || c == '#');
        }

        /// <summary>
        /// Adds '+' and WAIT to the pure set; the extract methods and loseCompare use this test to
        /// decide what counts as dialable.
        /// </summary>
        public static bool
        IS_VALID_DIAL_NUMBER(char c)
        {
            return ((c >= '0' && c <= '9') || c == '*' || c == '#' || c == '+' ||
                    c == WAIT);
        }

        /// <summary>
        /// Same as IS_VALID_DIAL_NUMBER but without WAIT.
        /// </summary>
        public static bool
        IS_VALID_PROCESSED_NUMBER(char c)
        {
            return ((c >= '0' && c <= '9') || c == '*' || c == '#' || c == '+');
        }

        /// <summary>
        /// The widest class: dialable characters plus the ';' and ',' post-dial characters;
        /// stripSeparators keeps exactly these.
        /// </summary>
        public static bool
        IS_VALID_DIAL_STRING(char c)
        {
            return ((c >= '0' && c <= '9') || c == '*' || c == '#' || c == '+' ||
                    c == WAIT || c == PAUSED_PROCEEDED || c == ANY_NETWORK_HASH_CODE);
        }

        public static bool
        IS_POST_DIAL_INPUT(char c)
        {
            return (c == ANY_NETWORK_HASH_CODE || c == PAUSED_PROCEEDED);
        }

        /// <summary>
        /// Anything outside IS_VALID_DIAL_NUMBER and outside the ASCII letters is a separator, so
        /// '-', spaces, brackets, ';' and ',' are skipped by strictCompare, while letters are
        /// compared there.
        /// </summary>
        private static bool
        IS_SEPARATOR_CHAR(char c)
        {
            //Letters are not separators, in upper and lower case
            return (!IS_VALID_DIAL_NUMBER(c) &&
                    !(('a' <= c && c <= 'z') ||
                      ('A' <= c && c <= 'Z')));
        }


        /**
        *Returns the dialable characters of the specified phone number up to the first
        *post-dial character. A plus sign is kept only at the beginning; a plus sign is
        *also inserted after a recognised leading prefix. If the input string is null,
        *this function returns null.
        */
        public static String extractNetworkPortion(String number)
        {

            if (number == null)
            {
                return null;
            }

            int numberLen = number.Length;
            StringBuilder ret = new StringBuilder(numberLen);
            // isPlus becomes true after the first accepted character of any kind, so a '+' is kept
            // only when nothing was accepted before it; e.g. "+1+2" gives "+12" and "1+2" gives
            // "12".
            bool isPlus = false;

            for (int i = 0; i < numberLen; i++)
            {
                char c = number[i];

                // Characters that are neither dialable nor post-dial, such as '-' or spaces, fall
                // through both branches and are dropped.
                if (IS_VALID_DIAL_NUMBER(c))
                {

                    // accept PLUS SIGN only at the beginning
                    if (c != '+' || !isPlus)
                    {
                        isPlus = true;
                        ret.Append(c);
                        continue;
                    }

                }
                else if (IS_POST_DIAL_INPUT(c))
                {
                    // Scanning stops at the first ';' or ',', so nothing after it is kept, even
                    // dialable characters.
                    break;
                }
            }

            // postalCodeStart returns -1 unless the raw input starts with one of its two prefixes;
            // otherwise a '+' is inserted at that index of the filtered text, but only if the
            // filtered text is longer than the index.
            int index = postalCodeStart(number);
            if ((index >= 0) && (ret.Length > index))
            {
                ret.Insert(index, '+');
            }

            return ret.ToString();
        }


        /**
        * Returns the dialable characters of the specified phone number up to the first
        * post-dial character. A plus sign is kept only once.
        * If the input string is null, this function returns null.
        */
        public static String
        stringFromString(String number)
        {
            if (number == null)
            {
                return null;
            }


            int numberLen = number.Length;
            StringBuilder ret = new StringBuilder(numberLen);
            // Unlike extractNetworkPortion, the first '+' is kept wherever it appears and every
            // later one is dropped; e.g. "1+2+3" gives "1+23".
            bool isPlus = false;

            for (int i = 0; i < numberLen; i++)
            {
                char c = number[i];

                // accept PLUS SIGN only once
                if (c == '+')
                {
                    if (isPlus)
                    {
                        continue;
                    }
                    isPlus = true;
                }

                if (IS_VALID_DIAL_NUMBER(c))
                {
                    ret.Append(c);
                }
                else if (IS_POST_DIAL_INPUT(c))
                {
                    // Stops at the first ';' or ','; other non-dialable characters are skipped and
                    // the scan goes on.
                    break;
                }
            }

            return ret.ToString();
        }


        /**
        * Removes every separator character from the specified phone number.
        * If the input string is null, this function returns null.
        */
        public static String
        stripSeparators(String number)
        {
            if (number == null)
            {
                return null;
            }

            int numberLen = number.Length;
            StringBuilder ret = new StringBuilder(numberLen);

            for (int i = 0; i < numberLen; i++)
            {
                char c = number[i];

                // Dialable and post-dial characters are kept, so ';' and ',' survive, while
                // punctuation and letters other than WAIT are removed; e.g. "(650) 555-1234;9"
                // becomes "6505551234;9".
                if (IS_VALID_DIAL_STRING(c))
                {
                    ret.Append(c);
                }
            }

            return ret.ToString();
        }


        //==================================================
        //==================================================

        private static int
        indexOfLastNetworkChar(String a)
        {
            // Returns the index just before the earlier of the first ';' and the first ',', or the
            // last index when neither occurs; e.g. "123;45" gives 2, "12345" gives 4 and an empty
            // string gives -1.
            int pIndex, wIndex;
            int origLength;

            origLength = a.Length;

            pIndex = a.IndexOf(PAUSED_PROCEEDED);
            wIndex = a.IndexOf(ANY_NETWORK_HASH_CODE);

            int trimIndex = PhoneNumberUtils.minPositive(pIndex, wIndex);

            if (trimIndex < 0)
            {
                return origLength - 1;
            }
            return trimIndex - 1;

        }


        /// <summary>
        /// Returns one less than the length of whichever WFN.I prefix the number starts with, or -1
        /// if it starts with neither; the second check runs last, so a match there overrides a
        /// match on the first.
        /// </summary>
        private static int
        postalCodeStart(String number)
        {
            int start = -1;

            if (number.StartsWith(WFN.I(2467)))
            {
                start = WFN.I(2467).Length - 1;
            }

            if (number.StartsWith(WFN.I(2478)))
            {
                start = WFN.I(2478).Length - 1;
            }

            return start;
        }

        /**
         * Returns the non-separator characters of the number starting at
         * the first post-dial character.
         */
        public static String
        extractPostDialPortion(String phoneNumber)
        {
            if (phoneNumber == null)
            {
                return null;
            }
            StringBuilder ret = new StringBuilder();
            int index;

            // Starting right after the network portion includes the ';' or ',' that ended it; e.g.
            // "123;4-5" gives ";45", and a number with no post-dial character gives "".
            index = indexOfLastNetworkChar(phoneNumber);

            for (int i = index + 1, s = phoneNumber.Length; i < s; i++)
            {
                char c = phoneNumber[i];

                if (PhoneNumberUtils.IS_VALID_DIAL_STRING(c))
                {
                    ret.Append(c);
                }
            }

            return ret.ToString();
        }

        /**
         * Compare a Phone number to another Phone number
         *
         * @param number
         * @param mtch
         * @return true if they are the same
         */
        public static bool
        compare(String number, String mtch)
        {
            // Uses the loose comparison by default.
            return compare(number, mtch, false);
        }

        /**
         * Compare a Phone number to another Phone number
         *
         * @param number
         * @param mtch
         * @param useStrictComparation will call for a strictCompare if true
         * @return true if they are the same
         */
        public static bool
        compare(String number, String mtch, bool useStrictComparation)
        {
            // strictCompare runs here with its invalid-prefix fallback enabled, so it can still
            // end in loseCompare.
            return useStrictComparation ? strictCompare(number, mtch) : loseCompare(number, mtch);
        }

        //==================================================
        //==================================================

        private static int
        minPositive(int a, int b)
        {
            // Picks the smaller of two IndexOf results and ignores a -1; e.g. (5, -1) gives 5, (3,
            // 1) gives 1 and (-1, -1) gives -1.
            if (a >= 0 && b >= 0)
            {
                return (a < b) ? a : b;
            }
            else if (a >= 0)
            { /* && b < 0 */
                return a;
            }
            else if (b >= 0)
            { /* && a < 0 */
                return b;
            }
            else
            { /* a < 0 && b < 0 */
                return -1;
            }
        }

        /**
         * Returns the last seven dialable characters of the number
         * in reverse order, for caller ID lookup.
         */
        public static String
        toCallerIDMinMatch(String phoneNumber)
        {
            // stringFromString first drops separators and post-dial text, so "650-555-1234" yields
            // "4321555"; a null number stays null because internalGetStrippedReversed passes null
            // through.
            String np = stringFromString(phoneNumber);
            return internalGetStrippedReversed(np, 7);
        }

        /**
         * Returns all dialable characters of the number in reverse order.
         *
         * @param phoneNumber Phone Number to be converted
         * @return Converted stripped reversed phone number
         */
        public static String
        toCallerIDMinMatchFull(String phoneNumber)
        {
            String np = stringFromString(phoneNumber);
            // This null check is needed here because np.Length is read before the helper runs.
            if (np == null)
            {
                return null;
            }
            return internalGetStrippedReversed(np, np.Length);
        }

        /*
        * Make a string that contains the last len chars of number in reverse.
        */
        private static String
        internalGetStrippedReversed(String phoneNumber, int len)
        {
            if (phoneNumber == null)
            {
                return null;
            }

            StringBuilder ret = new StringBuilder(len);
            int origLength = phoneNumber.Length;

            // s - i is the one-based distance from the end, so only the last len characters are
            // appended, in reverse order; e.g. "12345" with len 3 gives "543", and a len longer
            // than the string reverses all of it.
            for (int i = origLength - 1, s = origLength; i >= 0; i--)
            {
                if (s - i <= len)
                {
                    char c = phoneNumber[i];

                    ret.Append(c);
                }
            }

            return ret.ToString();
        }

        /**
        * Compares the trailing dialable characters of 2 phone numbers.
        * At least seven characters must match, unless both numbers are that short;
        * a remaining international or trunk prefix is accepted.
        *
        * @param a
        * @param b
        * @return true if both are same
        *
        */
        public static bool
        loseCompare(String a, String b)
        {
            int ia, ib;
            int matched;
            int numNonDialableCharsInA = 0;
            int numNonDialableCharsInB = 0;

            // If either number is null the result comes from RFN.I on the pair; two non-null
            // numbers where either is empty never match.
            if (a == null || b == null)
            {
                return RFN.I(a, b);
            }

            if (a.Length == 0 || b.Length == 0)
            {
                return false;
            }

            // Matching starts at the last network character, so post-dial text after ';' or ',' is
            // ignored.
            ia = indexOfLastNetworkChar(a);
            ib = indexOfLastNetworkChar(b);
            matched = 0;

            while (ia >= 0 && ib >= 0)
            {
                char ca, cb;
                // In each pass, each side steps over a non-dialable character on its own;
                // characters are compared only in a pass where neither side skipped, which keeps
                // both cursors on dialable characters.
                bool skipStep = false;

                ca = a[ia];
                if (!IS_VALID_DIAL_NUMBER(ca))
                {
                    ia--;
                    skipStep = true;
                    numNonDialableCharsInA++;
                }

                cb = b[ib];
                if (!IS_VALID_DIAL_NUMBER(cb))
                {
                    ib--;
                    skipStep = true;
                    numNonDialableCharsInB++;
                }

                if (!skipStep)
                {
                    // WAIT on either side matches anything; the first real mismatch ends the scan
                    // and leaves ia and ib on the two characters that differ.
                    if (cb != ca && ca != PhoneNumberUtils.WAIT && cb != PhoneNumberUtils.WAIT)
                    {
                        break;
                    }
                    ia--;
                    ib--;
                    matched++;
                }
            }

            // With fewer than seven matches, the numbers are equal only if every dialable
            // character of both matched; e.g. "911" and "9-1-1" both have 3 and match, but "1911"
            // has 4 against 3 matched and fails.
            if (matched < 7)
            {
                int effectiveALen = a.Length - numNonDialableCharsInA;
                int effectiveBLen = b.Length - numNonDialableCharsInB;

                /* if the lengths of dialing characters are same */
                if (effectiveALen == effectiveBLen && effectiveALen == matched)
                {
                    return true;
                }

                return false;
            }

            // Seven or more matches with one side used up counts as a match; e.g. "6505551234"
            // against "5551234" stops with ib at -1.
            if (matched >= 7 && (ia < 0 || ib < 0))
            {
                return true;
            }

            /* At least one string has matched completely;
             and the other string is not out of characters */

            if (matchIntlPrefix(a, ia + 1) && matchIntlPrefix(b, ib + 1))
            {
                return true;
            }

            // ia + 1 is the number of leading characters left unmatched in a. The residue is
            // accepted when both sides are international prefixes, or when one is a lone trunk '0'
            // and the other an international prefix plus a one- to three-digit code; e.g. "0 12
            // 3456 7890" against "+33 12 3456 7890" leaves "0" and "+33".
            if (matchTrunkPrefix(a, ia + 1) && matchIntlPrefixAndCC(b, ib + 1))
            {
                return true;
            }

            if (matchTrunkPrefix(b, ib + 1) && matchIntlPrefixAndCC(a, ia + 1))
            {
                return true;
            }

            return false;

        }

        /**
        * Performs strict compare of 2 phone numbers, accepting an
        * invalid country calling code prefix.
        */
        public static bool
        strictCompare(String a, String b)
        {
            // Enables acceptInvalidCCCPrefix, which lets matchKoreaService accept a leading "166"
            // and lets a failed prefix check fall back to loseCompare.
            return strictCompare(a, b, true);
        }

        public static bool
        strictCompare(String a, String b, bool acceptInvalidCCCPrefix)
        {
            if (a == null || b == null)
            {
                // Null handling is as in loseCompare, but here only two empty strings return false
                // at once; one empty number against a non-empty one goes on to the scan and fails
                // on the leftover digits.
                return RFN.I(a, b);
            }

            if (a.Length == 0 && b.Length == 0)
            {
                return false;
            }

            int forwardIndexA = 0;
            int forwardIndexB = 0;

            // Each KR holds the country code read after an international prefix, and the index
            // just past it.
            KR kr_a = matchKoreaService(a, acceptInvalidCCCPrefix);
            KR kr_b = matchKoreaService(b, acceptInvalidCCCPrefix);

            bool bothHaveCode = false;
            bool okToIgnorePrefix = true;
            bool trunkPrefixOmittedA = false;
            bool trunkPrefixOmittedB = false;

            // When both sides have a code, the codes must be equal and the characters before pos
            // are left out; a leftover digit is then never forgiven, because maybeNanp starts
            // false.
            if (kr_a != null && kr_b != null)
            {
                if (kr_a.type != kr_b.type)
                {
                    return false;
                }

                okToIgnorePrefix = false;
                bothHaveCode = true;
                forwardIndexA = kr_a.pos;
                forwardIndexB = kr_b.pos;
            }
            else if (kr_a == null && kr_b == null)
            {
                // When neither side has a code the whole strings are compared, and afterwards only
                // a single '1' may remain.
                okToIgnorePrefix = false;
            }
            else
            {
                // When exactly one side has a code, the other side's first digit is skipped as a
                // possible trunk prefix, unless a '+', '*', '#' or WAIT comes before it; the later
                // prefix check is then allowed.
                if (kr_a != null)
                {
                    forwardIndexA = kr_a.pos;
                }
                else
                {
                    int tmpPos = skipWildPrefix(a, 0);
                    if (tmpPos >= 0)
                    {
                        forwardIndexA = tmpPos;
                        trunkPrefixOmittedA = true;
                    }
                }

                if (kr_b != null)
                {
                    forwardIndexB = kr_b.pos;
                }
                else
                {
                    int tmpPos = skipWildPrefix(b, 0);
                    if (tmpPos >= 0)
                    {
                        forwardIndexB = tmpPos;
                        trunkPrefixOmittedB = true;
                    }
                }
            }

            int ia = a.Length - 1;
            int ib = b.Length - 1;

            // Compares from the end down to each side's start index and steps over separators on
            // each side as loseCompare does; any differing pair, letters included, fails at once.
            while (ia >= forwardIndexA && ib >= forwardIndexB)
            {
                bool skipCmp = false;
                char ca = a[ia];
                char cb = b[ib];

                if (IS_SEPARATOR_CHAR(ca))
                {
                    ia--;
                    skipCmp = true;
                }

                if (IS_SEPARATOR_CHAR(cb))
                {
                    ib--;
                    skipCmp = true;
                }

                if (!skipCmp)
                {
                    if (ca != cb)
                    {
                        return false;
                    }
                    ia--;
                    ib--;
                }
            }

            if (okToIgnorePrefix)
            {
                // The prefix is rejected if a trunk digit was skipped on a but a still has
                // characters at or above forwardIndexA, or if the characters left there hold more
                // than one digit or another dialable character; with acceptInvalidCCCPrefix the
                // answer then comes from loseCompare.
                if ((trunkPrefixOmittedA && forwardIndexA <= ia) ||
                        !checkSeparatorLeft(a, forwardIndexA, ia))
                {
                    if (acceptInvalidCCCPrefix)
                    {
                        return compare(a, b, false);
                    }
                    return false;
                }

                if ((trunkPrefixOmittedB && forwardIndexB <= ib) ||
                        !checkSeparatorLeft(b, forwardIndexB, ib))
                {
                    if (acceptInvalidCCCPrefix)
                    {
                        return compare(a, b, false);
                    }
                    return false;
                }
            }
            else
            {
                /* only a single leading "1" may be left over */
                bool maybeNanp = !bothHaveCode;

                // maybeNanp is shared by both loops, so across both leftovers at most one digit
                // may remain and it must be '1'; e.g. "1-650-555-1234" against "650-555-1234"
                // matches with "1-" left over.
                for (; ia >= forwardIndexA; ia--)
                {
                    char c = a[ia];
                    if (IS_VALID_DIAL_NUMBER(c))
                    {
                        if (maybeNanp && digitValue(c) == 1)
                        {
                            maybeNanp = false;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }

                for (; ib >= forwardIndexB; ib--)
                {
                    char c = b[ib];
                    if (IS_VALID_DIAL_NUMBER(c))
                    {
                        if (maybeNanp && digitValue(c) == 1)
                        {
                            maybeNanp = false;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }


        /**
         * Prefixes the number with the international prefix when the type of
         * address is international and the number does not start with '+'.
         */
        public static String
        stringFromStringAndTOA(String s, int TOA)
        {
            if (s == null)
            {
                return null;
            }

            // Only an international type with a non-empty number lacking a leading '+' is changed,
            // into MFN.I of the WFN.I(2489) text and the number; every other input, "" included,
            // comes back as given.
            if (TOA == TOA_International && s.Length > 0 && s[0] != '+')
            {
                return MFN.I(WFN.I(2489), s);
            }

            return s;
        }

        /**
         * Returns the type of address for the number.
         */
        public static int
        toaFromString(String s)
        {
            // null and "" give TOA_Unknown.
            if (s != null && s.Length > 0 && s[0] == '+')
            {
                return TOA_International;
            }

            return TOA_Unknown;
        }

        /**
         * Formats the number in place. A leading "+1" selects NANP formatting,
         * a leading "+81" Japanese formatting, and any other leading '+' removes the dashes.
         * Otherwise defaultFormattingType decides.
         */
        public static void
        formatNumber(ref String phone, int defaultFormattingType)
        {
            int formatType = defaultFormattingType;

            // The override needs at least three characters, so "+1" alone keeps the default;
            // "+15551234567" forces NANP, "+81..." Japanese and "+44..." FORMAT_UNKNOWN. phone
            // must not be null, since Length is read first.
            if (phone.Length > 2 && phone[0] == '+')
            {
                if (phone[1] == '1')
                {
                    formatType = FORMAT_NANP;
                }
                else if (phone.Length >= 3 && phone[1] == '8' && phone[2] == '1')
                {
                    formatType = FORMAT_JAPAN;
                }
                else
                {
                    formatType = FORMAT_UNKNOWN;
                }
            }

            // A format type other than the three constants matches no case and leaves phone
            // unchanged.
            switch (formatType)
            {
                case FORMAT_NANP:
                    formatNanpNumber(ref phone);
                    return;
                case FORMAT_JAPAN:
                    formatJapaneseNumber(ref phone);
                    return;
                case FORMAT_UNKNOWN:
                    // For FORMAT_UNKNOWN only the '-' characters are removed.
                    deleteCharacters(ref phone);
                    return;
            }
        }

        private static void
        internalFormatKoreanNetworkNumber(ref String phone,
                int trunkPrefixLength, int expectedLength, String onlyNumber)
        {
            // Keeps the first trunkPrefixLength characters and everything from expectedLength on,
            // and builds the new phone with HCN.I from those pieces around onlyNumber. With equal
            // start and end this splices onlyNumber in at that index; with 0 and the full length
            // both pieces are empty.
            String head = phone.Substring(0, trunkPrefixLength);
            String tail = phone.Substring(expectedLength);

            phone = HCN.I(head, onlyNumber, tail);
        }


        private static void
        internalDeleteCharacters(ref String phone, int pos, int len)
        {
            // len is an end index, not a count: the characters from pos up to but not including
            // len are removed, so (2, 3) removes one character.
            phone = phone.Remove(pos, len - pos);
        }

        /**
         * Formats a NANP number in place, putting dashes after a leading 1,
         * the area code and the exchange. A number that holds other characters,
         * or a '+' followed by another country code, is left as it was.
         */
        public static void
        formatNanpNumber(ref String phone)
        {
            int origLength = phone.Length;
            String integralNetworkCode;

            // Numbers longer than the WFN.I(2492) text, or of five characters or fewer, are
            // returned untouched.
            if (origLength > WFN.I(2492).Length)
            {
                return;
            }

            if (origLength <= 5)
            {
                return;
            }

            // Holds the text as it was before the dashes are removed, so it can be put back if the
            // scan rejects the number.
            integralNetworkCode = phone.Substring(0, origLength);

            deleteCharacters(ref phone);

            // origLength is read again because removing the dashes shortened the text.
            origLength = phone.Length;
            // fnStyleCutPos collects the indexes before which a separator is spliced, subStrMaxCnt
            // counts them, and phoneCodeState counts the digits other than a leading country '1'.
            int[] fnStyleCutPos = OUN.I(3);

            int subStrMaxCnt = 0;
            int state = NANP_STATE_DIGIT;
            int phoneCodeState = 0;

            for (int i = 0; i < origLength; i++)
            {
                switch (phone[i])
                {
                    case '1':
                    case '0':
                    case '2':
                    case '3':
                    case '4':
                    case '5':
                    case '6':
                    case '7':
                    case '8':
                    case '9':
                        // A '1' as the first digit, or right after the leading '+', is taken as
                        // the country code: it is not counted, and the next digit starts a new
                        // group.
                        if (phone[i] == '1' &&
                                /* it's head-symbol or follows the plus sign */
                                ((phoneCodeState == 0) || (state == NANP_STATE_PLUS)))
                        {
                            state = NANP_STATE_ONE;
                            continue;
                        }

                        // A '+' followed by a digit other than '1' ends formatting: phone is
                        // rebuilt from the saved original text and the method returns.
                        if (state == NANP_STATE_PLUS)
                        {
                            internalFormatKoreanNetworkNumber(ref phone, 0, origLength, integralNetworkCode);
                            return;
                        }
                        else if (state == NANP_STATE_ONE)
                        {
                            // The first digit after the country '1' gets a cut before it,
                            // separating the 1 from the area code.
                            fnStyleCutPos[subStrMaxCnt++] = i;
                        }
                        else if (state != NANP_STATE_DASH)
                        {
                            // Cuts go before the fourth and seventh counted digits, after a
                            // three-digit group and another three-digit group; e.g. "6505551234"
                            // gets cuts at indexes 3 and 6.
                            if ((phoneCodeState == 3) ||
                                    (phoneCodeState == 6))
                            {
                                fnStyleCutPos[subStrMaxCnt++] = i;
                            }
                        }

                        state = NANP_STATE_DIGIT;
                        phoneCodeState++;
                        continue;
                    case '-':
                        state = NANP_STATE_DASH;
                        continue;
                    case '+':
                        // A '+' is allowed only as the first character; anywhere else, like any
                        // character that is not a digit, it makes the scan give up and restore the
                        // original text.
                        if ((i == 0))
                        { /* it's head-sysmbol */
                            state = NANP_STATE_PLUS;
                            continue;
                        }
                        internalFormatKoreanNetworkNumber(ref phone, 0, origLength, integralNetworkCode);
                        return;
                    default:
                        // Invalid chracter
                        internalFormatKoreanNetworkNumber(ref phone, 0, origLength, integralNetworkCode);
                        return;
                }
            }

            /* seven digits get a single dash */
            if (phoneCodeState == 7)
            {
                // With exactly seven counted digits, e.g. "5551234", cuts were recorded at 3 and
                // 6; dropping the last one leaves a single cut after the first three digits.
                subStrMaxCnt--;
            }

            int j;
            for (j = 0; j < subStrMaxCnt; j++)
            {
                int aPoint = fnStyleCutPos[j];

                // Cut indexes refer to the text before any splice, so each is shifted by j, the
                // number of splices already made; cuts at 3 and 6 are spliced at indexes 3 and 7.
                internalFormatKoreanNetworkNumber(ref phone, aPoint + j, aPoint + j, WFN.I(2104));
            }

            int tmpLength;
            tmpLength = phone.Length;

            // Trailing dashes are removed one at a time from the end until the last character is
            // something else or the text is empty.
            while (tmpLength > 0)
            {
                if (phone[(tmpLength - 1)] == '-')
                {
                    internalDeleteCharacters(ref phone, (tmpLength - 1), tmpLength);
                    tmpLength--;
                }
                else
                {
                    break;
                }
            }
        }

        public static void
        formatJapaneseNumber(ref String phone)
        {
        }


        private static void
        deleteCharacters(ref String phone)
        {
            int nCnt;

            nCnt = 0;

            // The index advances only when nothing was removed, because a removal shifts the next
            // character into the same slot; e.g. "12--3" becomes "123".
            while (nCnt < phone.Length)
            {
                if (phone[nCnt] == '-')
                {
                    internalDeleteCharacters(ref phone, nCnt, nCnt + 1);
                }
                else
                {
                    nCnt++;
                }
            }

            return;
        }

        /**
         * Returns true if the first len characters are an international
         * prefix ("+", "00" or "011") and separators.
         */
        private static bool
        matchIntlPrefix(String a, int len)
        {
            // State 0 is the start, 2 means "0" was read and 4 means "01"; states 1, 3 and 5 mean
            // a full "+", "00" or "011" was read. Characters outside IS_VALID_DIAL_STRING are
            // skipped in every state, and any other unexpected character fails at once.
            int state = 0;
            for (int i = 0; i < len; i++)
            {
                char c = a[i];
                switch (state)
                {
                    case 0:
                        if (c == '+') state = 1;
                        else if (c == '0') state = 2;
                        else if (IS_VALID_DIAL_STRING(c)) return false;
                        break;

                    case 2:
                        if (c == '0') state = 3;  /* 00 */
                        else if (c == '1') state = 4; /* 01 */
                        else if (IS_VALID_DIAL_STRING(c)) return false;
                        break;

                    case 4:
                        if (c == '1') state = 5; /* 011 */
                        else if (IS_VALID_DIAL_STRING(c)) return false;
                        break;

                    case 1:
                    case 3:
                    case 5:
                    default:
                        if (IS_VALID_DIAL_STRING(c))
                        {
                            return false;
                        }
                        break;
                }
            }

            // A prefix cut short, such as "01", or a len of zero ends in a non-accepting state and
            // gives false.
            return ((state == 1) || (state == 3) || (state == 5));
        }


        /**
         * Returns true if the first len characters are an international
         * prefix followed by one to three digits, and separators.
         */
        private static bool
        matchIntlPrefixAndCC(String a, int len)
        {
            // Reads the same prefixes as matchIntlPrefix, then states 6, 7 and 8 count one, two
            // and three code digits. A fourth digit reaches the default case and fails, as does
            // any non-digit dialable character after the prefix.
            int state = 0;
            for (int i = 0; i < len; i++)
            {
                char c = a[i];
                switch (state)
                {
                    case 0:
                        if (c == '+') state = 1;
                        else if (c == '0') state = 2;
                        else if (IS_VALID_DIAL_STRING(c)) return false;
                        break;

                    case 2:
                        if (c == '0') state = 3;  /* 00 */
                        else if (c == '1') state = 4; /* 01 */
                        else if (IS_VALID_DIAL_STRING(c)) return false;
                        break;

                    case 4:
                        if (c == '1') state = 5; /* 011 */
                        else if (IS_VALID_DIAL_STRING(c)) return false;
                        break;

                    case 1:
                    case 3:
                    case 5:
                        if (IS_NUMBER(c))
                        {
                            state = 6;
                        }
                        else if (IS_VALID_DIAL_STRING(c))
                        {
                            return false;
                        }
                        break;
                    case 6:
                    case 7:
                        if (IS_NUMBER(c))
                        {
                            state++;
                        }
                        else if (IS_VALID_DIAL_STRING(c))
                        {
                            return false;
                        }
                        break;
                    default:
                        if (IS_VALID_DIAL_STRING(c))
                        {
                            return false;
                        }
                        break;
                }
            }

            // e.g. "011 49" ends in state 7 and is accepted, while "+" alone stays in state 1 and
            // is not.
            return (state == 6 || state == 7 || state == 8);
        }


        /* Returns true if the first len characters are a single trunk prefix '0' and separators. */
        private static bool
        matchTrunkPrefix(String a, int len)
        {
            // Accepts exactly one '0' with only separators around it; a second '0' or any other
            // dialable character fails, and no '0' at all gives false.
            bool trunk = false;
            for (int i = 0; i < len; i++)
            {
                char c = a[i];

                if (c == '0' && !trunk)
                {
                    trunk = true;
                }
                else if (IS_VALID_DIAL_STRING(c))
                {
                    return false;
                }
            }
            return trunk;
        }

        private static bool
        isValidPostDialCharacter(int n)
        {
            // n is accepted only when it is positive, below SEPARATOR_CHAR_DIAL_LENGTH and flagged
            // in separatorCharDialLD; the bound test keeps the index inside the table.
            return (n > 0 && n < SEPARATOR_CHAR_DIAL_LENGTH && separatorCharDialLD[n]);
        }


        /**
        * Returns the value of an ISO digit, or -1 for any other character.
        */
        private static int
        digitValue(char c)
        {
            // e.g. '7' gives 7, while '+' or 'N' gives -1.
            if ('0' <= c && c <= '9')
            {
                return (c - '0');
            }
            else
            {
                return -1;
            }
        }


        /*
         *  Reads an international prefix and a country calling code at the start
         *  of the number. With matchLD a leading "166" is accepted as well.
         *  Returns null if there is none.
         */
        private static KR
        matchKoreaService(String a, bool matchLD)
        {
            // digit builds up the country code as digits are read. States follow matchIntlPrefix,
            // with 6 and 7 after one and two code digits, and 8 and 9 after a leading "1" and
            // "16".
            int state = 0;
            int digit = 0;

            int length = a.Length;

            for (int i = 0; i < length; i++)
            {
                char c = a[i];

                switch (state)
                {
                    case 0:
                        if (c == '+')
                        {
                            state = 1;
                        }
                        else if (c == '0')
                        {
                            state = 2;
                        }
                        else if (c == '1')
                        {
                            // A leading '1' is a dead end unless matchLD is set; then only "166"
                            // can follow it.
                            if (matchLD)
                            {
                                state = 8;
                            }
                            else
                            {
                                return null;
                            }
                        }
                        else if (IS_VALID_DIAL_NUMBER(c))
                        {
                            // Any dialable character other than '+', '0' or '1' at the start means
                            // there is no prefix; separators are skipped.
                            return null;
                        }
                        break;

                    case 2:
                        if (c == '0') state = 3;  /* 00 */
                        else if (c == '1') state = 4; /* 01 */
                        else if (IS_VALID_DIAL_NUMBER(c)) return null;
                        break;

                    case 4:
                        if (c == '1') state = 5; /* 011 */
                        else if (IS_VALID_DIAL_NUMBER(c)) return null;
                        break;

                    case 1:
                    case 3:
                    case 5:
                    case 6:
                    case 7:
                        // xx > 0 lets only the digits 1 to 9 extend the code; a '0' falls to the
                        // next test and ends the search with null.
                        int xx = digitValue(c);
                        if (xx > 0)
                        {
                            digit = (digit * 10) + xx;
                            // The code is accepted once the table approves it or it reaches three
                            // digits; its first digit is non-zero, so a third digit always makes
                            // it at least 100. E.g. "+123" gives KR(123, 4) unless the table
                            // already accepted 1 or 12.
                            if (digit >= 100 || isValidPostDialCharacter(digit))
                            {
                                return new KR(digit, i + 1);
                            }
                            // After the first code digit the state moves to 6, then to 7 after the
                            // second.
                            if ((state == 1) || (state == 3) || (state == 5))
                            {
                                state = 6;
                            }
                            else
                            {
                                state++;
                            }
                        }
                        else if (IS_VALID_DIAL_NUMBER(c))
                        {
                            return null;
                        }
                        break;

                    // State 8 allows separators before the first '6', but state 9 returns null on
                    // anything other than a second '6'; "166" gives type 66 with pos just past the
                    // last '6'.
                    case 8:
                        if (c == '6')
                        {
                            state = 9;
                        }
                        else if (IS_VALID_DIAL_NUMBER(c))
                        {
                            return null;
                        }
                        break;

                    case 9:
                        if (c == '6')
                        {
                            return new KR(66, (i + 1));
                        }

                        return null;

                    default:
                        return null;
                }
            }

            // Running out of characters before a code is accepted gives null, e.g. for "+" or
            // "00".
            return null;
        }


        /**
         * @param a
         * @param start
         * @return the index after the first digit, or -1 if a dialable
         *         non-digit comes first or there is no digit
         */
        private static int
        skipWildPrefix(String a, int start)
        {
            int length = a.Length;

            for (int i = start; i < length; i++)
            {
                char c = a[i];

                // Separators before the first digit are skipped; e.g. "(0)12" returns 2, just past
                // the '0'.
                if (digitValue(c) >= 0)
                {
                    return (i + 1);
                }

                if (IS_VALID_DIAL_NUMBER(c))
                {
                    return -1;
                }
            }

            return -1;
        }


        /**
         * @return true if the range holds at most one digit and no other
         *         dialable character
         */
        private static bool
        checkSeparatorLeft(String a, int start, int ia)
        {
            // Scans from ia down to start: one digit is tolerated, but a second digit or any '+',
            // '*', '#' or WAIT fails. An empty range, with ia below start, gives true.
            bool afterMatch = false;

            for (; ia >= start; ia--)
            {
                if (digitValue(a[ia]) >= 0)
                {
                    if (afterMatch)
                    {
                        return false;
                    }

                    afterMatch = true;
                }
                else if (IS_VALID_DIAL_NUMBER(a[ia]))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Result of matchKoreaService: type is the country code value, or 66 for the "166" form,
        /// and pos is the index just past it, used as the lower bound of strictCompare's backward
        /// scan.
        /// </summary>
        private sealed class KR
        {
            public int type;
            public int pos;

            public KR(int t, int p)
            {
                type = t;
                pos = p;
            }
        }
    }
}
