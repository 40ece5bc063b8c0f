/*
 * Orders UDO records by their SortName. Records with a blank name go last, and the rest are
 * compared one character at a time. GetCharCategory puts each character in a FULAB category, using
 * a regex for the basic CJK ideograph range. Letters and ideographs compare by culture string
 * comparison; other characters compare first by category number and then ordinally.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Collections;
using System.Data.SQLite;
using System.Text.RegularExpressions;
using System.Runtime.CompilerServices;

namespace A
{
    internal class DLO : IComparer<UDO>
    {
        #region Field Members 
        private Regex regexCJKUnifiedIdeographs;
        #endregion

        #region Constructor 
        public DLO()
        {
            // Matches U+4E00 to U+9FA5; it is built once here and reused for every character above
            // 255.
            this.regexCJKUnifiedIdeographs = new Regex("[\u4e00-\u9fa5]+");
        }
        #endregion

        #region  Methods    
        /// <summary>
        /// Runs its tests in a fixed order. Punctuation, separators and symbols come first,
        /// whatever their code. Above 255, it tells ideographs in the regex range from everything
        /// else. At or below 255, it sorts letters, digits, and the rest, which join punctuation.
        /// Example: '中' gives Z, 'é' (233) gives I, '7' gives V and '#' gives yG.
        /// </summary>
        private int GetCharCategory(char character)
        {
            if (char.IsPunctuation(character) || char.IsSeparator(character) || char.IsSymbol(character))
            {
                return (int)FULAB.yG;
            }
            else if (character > 255)
            {
                string localstring = character.ToString();
                return this.regexCJKUnifiedIdeographs.IsMatch(localstring) ? (int)FULAB.Z : (int)FULAB._;
            }
            else if (character <= 255)
            {
                if (char.IsLetter(character))
                {
                    return (int)FULAB.I;
                }
                else if (char.IsNumber(character))
                {
                    return (int)FULAB.V;
                }
                else
                {
                    return (int)FULAB.yG;
                }
            }
            else
            {
                throw new ArgumentException(character.ToString());
            }
        }
        #endregion

        #region IComparer<UDO> Members
        /// <summary>
        /// Returns a negative number when x sorts first. Names are trimmed, and a null, empty or
        /// all-space name sorts after any non-blank one, while two blank names are equal. A shorter
        /// name that matches the other up to its own length sorts first: "ab" against "abc" reaches
        /// i = 2, where str1 is too short, and returns -1.
        /// </summary>
        public int Compare(UDO x, UDO y)
        {
            string str1 = !string.IsNullOrEmpty(x.SortName) ? x.SortName.Trim() : string.Empty;
            string str2 = !string.IsNullOrEmpty(y.SortName) ? y.SortName.Trim() : string.Empty;

            if (string.IsNullOrEmpty(str1.Trim()) && !string.IsNullOrEmpty(str2.Trim()))
            {
                return 1;
            }
            if (!string.IsNullOrEmpty(str1.Trim()) && string.IsNullOrEmpty(str2.Trim()))
            {
                return -1;
            }
            if (string.IsNullOrEmpty(str1.Trim()) && string.IsNullOrEmpty(str2.Trim()))
            {
                return 0;
            }

            if (str1 == str2)
            {
                return 0;
            }

            //MaxCount
            int numLength = str1.Length < str2.Length ? str2.Length : str1.Length;
            for (int i = 0; i < numLength; i++)
            {
                if (str1.Length < i + 1)
                {
                    return -1;
                }
                else if (str2.Length < i + 1)
                {
                    return 1;
                }

                string str1Value;
                string str2Value;
                str1Value = str1[i].ToString();
                str2Value = str2[i].ToString();

                // A character equal to UBO.I(847) sorts before any other character at the same
                // position; when both names have it there, the tests below find them equal and the
                // loop moves on.
                if (str1Value == UBO.I(847))
                {
                    if (str2Value != UBO.I(847))
                    {
                        return -1;
                    }
                }
                if (str1Value != UBO.I(847))
                {
                    if (str2Value == UBO.I(847))
                        return 1;
                }

                FULAB categoryA = (FULAB)this.GetCharCategory(str1[i]);
                FULAB categoryB = (FULAB)this.GetCharCategory(str2[i]);

                // Two letters or ideographs, in any mix, skip the category test and compare by
                // culture rules; when they compare equal the loop moves to the next position.
                if ((categoryA == FULAB.I || (categoryA == FULAB.Z))
                    && (categoryB == FULAB.I || (categoryB == FULAB.Z)))
                {
                    int compResult = string.Compare(str1Value, str2Value);
                    if (compResult != 0)
                    {
                        return compResult;
                    }
                    continue;
                }

                // Otherwise the larger FULAB value sorts later, and characters of the same
                // category fall back to code order, so '1' comes before '2'.
                if (categoryA > categoryB)
                {
                    return 1;
                }
                else if (categoryA < categoryB)
                {
                    return -1;
                }
                int compOrdinalResult = String.CompareOrdinal(str1Value, str2Value);
                if (compOrdinalResult != 0)
                {
                    return compOrdinalResult;
                }
            }

            // Reached only when both names have the same length and every position compared equal
            // without the strings being identical, which only the culture comparison allows.
            return 0;
        }
        #endregion
    }
}
