/*
 * Holds a number as a normalized digit string plus a separate sign flag and orders such values
 * without converting them to a numeric type. CompareTo uses RightToLeftCompare; LeftToRightCompare
 * and LeftToRightCompareWithPadding are alternative orderings, and PadZerosLeft and PadZerosRight
 * line two digit strings up to equal length, which the padded compare expects. Every compare first
 * runs EmptyCheck, so an empty value sorts below a non-empty one, then NegativeCheck, so a
 * positive value sorts above a negative one, and compares digits only when both checks tie; when
 * both values are negative the digit result is reversed.
 */
using System;
using com.ibm.team.repository.common;
using com.ibm.team.process.common;
using com.ibm.team.repository.common.util;
using com.ibm.team.workitem.client;
using com.ibm.team.workitem.client.util;
using com.ibm.team.workitem.common;
using com.ibm.team.workitem.common.expression;
using ArrayList = System.Collections.ArrayList;
using Exception = System.Exception;
using String = System.String;
using Type = System.Type;
using Wrapper = com.ibm.team.foundation.core.wrappers.Wrapper;
using com.ibm.team.workitem.ui.utils.editableProperties;
using com.ibm.team.foundation.ui.labels;
using System.Resources;
using com.ibm.team.workitem.ui.resources;
using System.Text;


namespace com.ibm.team.workitem.ui.explorer.attributes
{
    /// <summary>   
    /// We need this class as BigInteger doesn't implement IComparable
    /// </summary>
    public class BigInteger : IComparable
    {   
        /// <summary>
        /// Kept apart from rawValue, so the digit string carries no sign; set by the normalizing
        /// constructor or passed in directly.
        /// </summary>
        protected bool isNegative;
        
        public string RawValue
        {
            get { return rawValue; }

        }
        public bool IsNegative
        {
            get { return isNegative; }
            
        }
        
        protected string rawValue = string.Empty;
        public BigInteger(string value)
        {
            // NormalizeNumber supplies both the stored digits and, through its out parameter, the
            // sign.
            rawValue = DecimalUtilsRaw.NormalizeNumber(value, out isNegative);
        }
        public BigInteger(string value, bool isNegative)
        {
            // Here the sign is taken from the caller, not from the text.
            rawValue = DecimalUtilsRaw.NormalizeNumber(value);
            this.isNegative = isNegative;
        }
        
        /// <summary>
        /// Pads zero in the normalized strings and returns the string builders with the zeros
        /// Preserves the Space on the left-hand side
        /// </summary>
        public static void PadZerosLeft(String normalizedValue1, String normalizedValue2, out StringBuilder result1, out StringBuilder result2)
        {
            System.Text.StringBuilder result11 = new System.Text.StringBuilder(normalizedValue1);
            System.Text.StringBuilder result21 = new System.Text.StringBuilder(normalizedValue2);

            result1 = result11;
            result2 = result21;
            // When both inputs are null or empty the builders are returned unpadded.
            if (String.IsNullOrEmpty(normalizedValue1) && String.IsNullOrEmpty(normalizedValue2))
            {
                return;
            }
            int difference = System.Math.Abs(normalizedValue1.Length - normalizedValue2.Length);
            // Zeros go in front of the shorter value until both lengths match, e.g. 7 and 123
            // become 007 and 123; equal lengths are left alone.
            if (normalizedValue1.Length > normalizedValue2.Length)
            {
                int n = 0;
                for (; n < difference; n = n + 1)
                {
                    result2.Insert(0, "0");
                }
            }
            if (normalizedValue1.Length < normalizedValue2.Length)
            {
                int j = 0;
                for (; j < difference; j = j + 1)
                {
                    result1.Insert(0, "0");
                }
            }
        }


        /// <summary>
        /// Pads zero in the normalized strings and returns the string builders with the zeros.
        /// Preserves the Space on the right-hand side
        /// </summary>
        public static void PadZerosRight(String normalizedValue1, String normalizedValue2, out StringBuilder result1, out StringBuilder result2)
        {
            System.Text.StringBuilder result11 = new System.Text.StringBuilder(normalizedValue1);
            System.Text.StringBuilder result21 = new System.Text.StringBuilder(normalizedValue2);

            result1 = result11;
            result2 = result21;
            if (String.IsNullOrEmpty(normalizedValue1) && String.IsNullOrEmpty(normalizedValue2))
            {
                return;
            }
            int difference = System.Math.Abs(normalizedValue1.Length - normalizedValue2.Length);
            // Zeros go after the shorter value instead, e.g. 5 and 25 become 50 and 25.
            if (normalizedValue1.Length > normalizedValue2.Length)
            {
                int n = 0;
                for (; n < difference; n = n + 1)
                {
                    result2.Append("0");
                }
            }
            if (normalizedValue1.Length < normalizedValue2.Length)
            {
                int j = 0;
                for (; j < difference; j = j + 1)
                {
                    result11.Append("0");
                }
            }
        }


        public int CompareTo(object obj)
        {
            BigInteger num = obj as BigInteger;
            // Anything that is not a BigInteger, including null, sorts below this value.
            if (num == null)
            {
                return 1;
            }
            return RightToLeftCompare(this, num);
        }
        /// <summary>
        /// Simple direct compare of two strings 
        /// after performing the null checks
        /// if both are null, returns 0 
        /// if one of them is null and the other one is not, returns 1 or  -1 as appropriate
        /// </summary>
        public static int LeftToRightCompare(BigInteger first, BigInteger second)
        {
                int check = EmptyCheck(first, second);
                if (check != 0)
                {
                    return check;
                }

                check = NegativeCheck(first, second);
                if (check != 0)
                {
                    return check;
                }

                char[] arrayOfFirstCharacters = first.RawValue.ToCharArray();
                char[] arrayOfSecondCharacters = second.RawValue.ToCharArray();
                int j = 0;
                int k = 0;
                int result = 0;
                // Walks both digit strings from the left and stops at the first differing
                // character, whose sign becomes the result.
                for (; (j < arrayOfFirstCharacters.Length) && (k < arrayOfSecondCharacters.Length); j = j + 1, k = k + 1)
                {
                    int comparison = arrayOfFirstCharacters[j].CompareTo(arrayOfSecondCharacters[k]);
                    if (comparison != 0)
                    {
                        result = System.Math.Sign(comparison);
                        break;
                    }
                }
                // If one string is a prefix of the other, the longer one is larger, e.g. 12
                // against 123 gives -1.
                if (result == 0)
                {
                    if ((j < first.RawValue.Length) && (k >= second.RawValue.Length))
                    {
                        result = 1;
                    }
                    if ((j >= first.RawValue.Length) && (k < second.RawValue.Length))
                    {
                        result = -1;
                    }
                }
                // For two negatives the order is flipped, so -5 against -3 (digits 5 and 3) gives
                // -1.
                if (first.IsNegative && second.IsNegative)
                {
                    if (result == 1)
                    {
                        return -1;
                    }
                    if (result == -1)
                    {
                        return 1;
                    }
                }

                return result;
            }

        public static int LeftToRightCompareWithPadding(BigInteger first, BigInteger second)
        {
            int check = EmptyCheck(first, second);
            if (check != 0)
            {
                return check;
            }

            check = NegativeCheck(first, second);
            if (check != 0)
            {
                return check;
            }

            char[] arrayOfFirstCharacters = first.RawValue.ToCharArray();
            char[] arrayOfSecondCharacters = second.RawValue.ToCharArray();
            
            int i = 0;
            // The loop runs over the first value's length and indexes the second at the same
            // position, so both raw values must be the same length, as PadZerosLeft or
            // PadZerosRight produce.
            for (int j = 0; j < arrayOfFirstCharacters.Length; j = j + 1)
            {
                i = System.Math.Sign(arrayOfFirstCharacters[j].CompareTo(arrayOfSecondCharacters[j]));
                if (i != 0)
                {
                    break;
                }
            }

            if (first.IsNegative && second.IsNegative)
            {
                if (i == 1)
                {
                    return -1;
                }
                if (i == -1)
                {
                    return 1;
                }
            }
            return i;
        }

        public static int RightToLeftCompare(BigInteger first, BigInteger second)
        {
            int check = EmptyCheck(first, second);
            if (check != 0)
            {
                return check;
            }

            check = NegativeCheck(first, second);
            if (check != 0)
            {
                return check;
            }

            // Every character of each normalized value takes part in the compare.
            char[] arrayOfFirstCharacters = first.RawValue.ToCharArray();
            char[] arrayOfSecondCharacters = second.RawValue.ToCharArray();

            int i = 0;

            // A longer digit string is taken as the larger magnitude without looking at the
            // digits, e.g. 100 against 99 gives 1.
            if (arrayOfFirstCharacters.Length > arrayOfSecondCharacters.Length)
            {
                i = 1;
            }
            else if (arrayOfFirstCharacters.Length < arrayOfSecondCharacters.Length)
            {
                i = -1;
            }
            else
            {
            // Equal lengths are scanned right to left with no early exit, so the last difference
            // found, the leftmost one, decides: 125 against 131 sets 1 at the last digit, then -1
            // at the middle digit, and returns -1.
            for (int j = arrayOfFirstCharacters.Length - 1, k = arrayOfSecondCharacters.Length - 1; j >= 0 && k >= 0; j--, k--)
            {
                int l = arrayOfFirstCharacters[j].CompareTo(arrayOfSecondCharacters[k]);
                if (l != 0)
                {
                    i = System.Math.Sign(l);
                }
            }
            }
            // Two negatives reverse the magnitude order, so -100 against -99 returns -1.
            if (first.isNegative && second.isNegative)
            {
                if (i == 1)
                {
                    return -1;
                }
                else if (i == -1)
                {
                    return 1;
                }
            }
            return i;
        }

        public override string ToString()
        {
            // Only the digits are returned; the sign flag is not written into the text.
            return RawValue;
        }

        public override int GetHashCode()
        {
            // Equals is not overridden, so identity and hash both stay reference based and two
            // instances with the same digits are different keys.
            return base.GetHashCode();
        }

        /// <summary>
        /// Check if the strings can be null, else returns an appreciative value
        /// 0 if both are null, 1 or -1 if one of the is null
        /// </summary>
        private static int EmptyCheck(BigInteger first, BigInteger second)
        {
            // A 0 here means both values are empty or both have digits, and callers continue with
            // the sign check either way; two empty values then compare equal unless their signs
            // differ.
            if (!String.IsNullOrEmpty(first.RawValue) && String.IsNullOrEmpty(second.RawValue))
            {
                return 1;
            }
            else if (String.IsNullOrEmpty(first.RawValue) && String.IsNullOrEmpty(second.RawValue))
            {
                return 0;
            }
            else if (String.IsNullOrEmpty(first.RawValue) && !String.IsNullOrEmpty(second.RawValue))
            {
                return -1;
            }
            else
            {
                return 0;
            }

        }
        
        private static int NegativeCheck(BigInteger first, BigInteger second)
        {
            // Only a sign difference decides; two positives or two negatives both give 0 and leave
            // the order to the digits.
            if (!first.IsNegative && second.IsNegative)
            {
                return 1;
            }
            else if (first.IsNegative && !second.IsNegative)
            {
                return -1;
            }
            else if(!first.IsNegative && !second.IsNegative)
            {
                return 0;
            }
            else
            {
                return 0;
            }
        } 
    }
}
