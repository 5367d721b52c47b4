#region Using directives

using System;
using System.Text.RegularExpressions;
using System.Text;
using System.Globalization;

#endregion

namespace com.ibm.team.workitem.ui.explorer.attributes
{
    /// <summary>
    /// Represents a numeric value under the GLOBALIZATION INVARIANT context
    /// </summary>
    public class DecimalUtilsRaw
    {

        /// <summary>
        /// Invariant group separator
        /// </summary>
        public const char INVARIANT_GROUP_SEPARATOR = ',';
        /// <summary>
        /// Invariant decimal separator
        /// </summary>
        public const char INVARIANT_DECIMAL_SEPARATOR = '.';
        /// <summary>
        /// Invariant decimal zero
        /// </summary>
        public const char INVARIANT_DECIMAL_ZERO = '0';
        /// <summary>
        /// Invariant decimal leading plus sign
        /// </summary>
        public const char INVARIANT_DECIMAL_POSITIVE_SIGN = '+';
        /// <summary>
        /// Invariant decimal leading negative sign
        /// </summary>
        public const char INVARIANT_DECIMAL_NEGATIVE_SIGN = '-';

        /// <summary>
        /// These bounds come from the three 32-bit parts of a 96-bit decimal with scale 0. The
        /// locale check requires values strictly between them.
        /// </summary>
        public static readonly decimal MAX_VALUE = new decimal(-1593835520, 466537709, 54210, false, 0);
        public static readonly decimal MIN_VALUE = new decimal(-1593835520, 466537709, 54210, true, 0);

        public const NumberStyles RAW_NUMBER_STYLE = NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint;

        /// <summary>
        /// Checks the current instance to see if it is in valid Decimal format.
        /// </summary>
        /// <param name="rawValue">
        /// a decimal number to validate for ability to convert to Decimal.
        /// </param>
        /// <returns>
        /// true or false.
        /// </returns>
        public static bool IsValidDecimalRaw(string rawValue)
        {

            // Regex.Match is unanchored, so validity rests on the match equalling the whole input:
            // at most 24 integer digits and 1 to 4 decimals, with no group separators.
            string pattern = @"([+-]{0,1})(\d{1,24})";
            string pattern_floating = @"([+-]{0,1})(\d{1,24})([.])(\d{1,4})";

            System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(rawValue, pattern);
            System.Text.RegularExpressions.Match mF = System.Text.RegularExpressions.Regex.Match(rawValue, pattern_floating);

            return m.Value.Equals(rawValue) || mF.Value.Equals(rawValue);
        }

        /// <summary>
        /// Return true or false depending on if the rawValue has a minus
        /// sign or not.
        /// Assumption: data is in INVARIANT context, with '-' for negative
        /// numbers.
        /// </summary>
        /// <param name="rawValue">raw value string</param>
        /// <returns>
        /// true if contains a minus sign else, false.
        /// </returns>
        public static bool IsNegative(string rawValue)
        {
            if (string.IsNullOrEmpty(rawValue))
            {
                return false;
            }
            // Only a '-' at the very first position counts, so a trailing minus reads as positive.
            if (rawValue.IndexOf(INVARIANT_DECIMAL_NEGATIVE_SIGN).Equals(0))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Normalize method for a number that is in RAW value.
        /// Returns the number without its leading sign.
        /// </summary>
        /// <param name="rawValue">a valid decimal raw value. Assumption is
        /// that, the value has only + or - signs.</param>
        /// <param name="isNegative">
        /// outbound parameter indicating if the raw value is a negative number.
        /// </param>
        /// <returns>
        /// normalized raw decimal value for specific rendering or comparison.
        /// </returns>
        public static string NormalizeNumber(string rawValue, out bool isNegative)
        {
            isNegative = false;
            if (string.IsNullOrEmpty(rawValue))
            {
                return string.Empty;
            }

            isNegative = IsNegative(rawValue);
            return NormalizeNumber(rawValue);
        }

        /// <summary>
        /// Normalize method for a number that is in RAW value.
        /// Returns the number without its leading sign.
        /// </summary>
        /// <param name="rawValue">a valid value to be normalized</param>
        /// <returns>
        /// normalized raw decimal value for specific rendering or comparison.
        /// </returns>
        public static string NormalizeNumber(string rawValue)
        {
            // Throws on an empty string, because the first character is read without a check.
            StringBuilder tempBuilder = new StringBuilder();

            char[] characters = rawValue.ToCharArray();
            int start = 0;
            if (characters[0].Equals(INVARIANT_DECIMAL_POSITIVE_SIGN) ||
                characters[0].Equals(INVARIANT_DECIMAL_NEGATIVE_SIGN))
            {
                start = 1;
            }

            for (int i = start; i < characters.Length; i++)
            {
                tempBuilder.Append(characters[i]);
            }

            // The rebuilt value in normalized is returned without leading or trailing zeros,
            // so "-007.50" gives "7.5".
            string tempIntegralPart = ParseIntegerPart(tempBuilder.ToString());
            string tempFractionalPart = ParseFractionalPart(tempBuilder.ToString());

            string removedLeadingIntegral = RemoveLeadingZeros(tempIntegralPart);
            string removedTrailingFractional = RemoveTrailingZeros(tempFractionalPart);

            StringBuilder normalized = new StringBuilder();

            if (string.IsNullOrEmpty(removedLeadingIntegral))
            {
                normalized.Append(INVARIANT_DECIMAL_ZERO);
            }
            else
            {
                normalized.Append(removedLeadingIntegral);
            }

            if (!string.IsNullOrEmpty(removedTrailingFractional))
            {
                normalized.Append(INVARIANT_DECIMAL_SEPARATOR);
                normalized.Append(removedTrailingFractional);
            }
            return normalized.ToString();
        }

        /// <summary>
        /// Performs the parse logic of an integral part of a number.
        /// </summary>
        /// <param name="value">
        /// Value as a string.
        /// </param>
        /// <returns>
        /// Integer part of this decimal.
        /// </returns>
        public static BigInteger GetIntegerPart(string value)
        {
            string integralPart = ParseIntegerPart(value);
            if (string.IsNullOrEmpty(integralPart))
            {
                return null;
            }
            return new BigInteger(ParseIntegerPart(value));
        }

        /// <summary>
        /// Performs the parse logic of a fractional part of a number.
        /// </summary>
        /// <param name="value">
        /// Value as a string.
        /// </param>
        /// <returns>
        /// Fractional part of this decimal.
        /// </returns>
        public static BigInteger GetFractionalPart(string value)
        {
            string fractionalPart = ParseFractionalPart(value);
            if (string.IsNullOrEmpty(fractionalPart))
            {
                return null;
            }
            return new BigInteger(ParseFractionalPart(value));
        }

        /// <summary>
        /// Returns the integral part of a number.
        /// </summary>
        /// <param name="value">
        /// Value as a string.
        /// </param>
        /// <returns>
        /// Integer part of this decimal.
        /// </returns>
        public static string ParseIntegerPart(string value)
        {
            // A value that starts with the separator, such as ".5", has an empty integral part.
            int startAtIndex = value.IndexOf(DecimalUtilsRaw.INVARIANT_DECIMAL_SEPARATOR);

            if (startAtIndex < 0)
            {
                return value;
            }

            if (startAtIndex == 0)
            {
                return string.Empty;
            }

            string integralPart = value.Substring(0, startAtIndex);
            return integralPart;
        }

        /// <summary>
        /// Returns the fractional part of a number.
        /// </summary>
        /// <param name="value">
        /// Value as a string.
        /// </param>
        /// <returns>
        /// Fractional part of this decimal.
        /// </returns>
        public static string ParseFractionalPart(string value)
        {
            int decimalSeparator = value.IndexOf(DecimalUtilsRaw.INVARIANT_DECIMAL_SEPARATOR);
            if (decimalSeparator >= 0)
            {
                string fractionalPart = value.Substring(decimalSeparator + 1);
                return fractionalPart;
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Calculates the total number of decimals
        /// </summary>
        /// <param name="rawValue">
        /// raw value.
        /// </param>
        /// <returns>
        /// int representing the decimal count
        /// </returns>
        public static int GetDecimalCount(string rawValue)
        {
            if(string.IsNullOrEmpty(rawValue))
            {
                return 0;
            }
            if(!rawValue.Contains("."))
            {
                return 0;
            }
            // Counts every character after the first '.', trailing zeros included, so "1.500"
            // gives 3.
            return (rawValue.Substring(rawValue.IndexOf('.') + 1)).Length;
        }

        /// <summary>
        /// Remove the leading zeros.
        /// </summary>
        /// <param name="value"></param>
        /// <returns>string with leading zeros removed</returns>
        private static string RemoveLeadingZeros(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }
            
            // Spaces are trimmed as well as zeros, so "00" and " 0" both end empty.
            string trimmed = value.TrimStart(new char[]{ '0', ' '});
            return trimmed;
        }


        /// <summary>
        /// Remove the trailiing zeres
        /// </summary>
        /// <param name="value">value string with zeros</param>
        /// <returns>string with trailing zeros removed.</returns>
        private static string RemoveTrailingZeros(string value)
        {
            if(string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }

            string trimmed = value.TrimEnd(new char[] {'0', ' '});
            return trimmed;
        }
    }

}
