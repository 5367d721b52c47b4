#region Using directives

using System;
using System.Globalization;
using System.Text;
using System.Diagnostics;
using System.Text.RegularExpressions;
using com.ibm.team.RTC.NET.diagnostic;

#endregion

namespace com.ibm.team.workitem.ui.explorer.attributes
{
    /// <summary>
    /// Utility for decimal values
    /// </summary>
    public class DecimalUtilsLocale
    {
        /// <summary>
        /// Read once, from the culture current when the type is first used. A later culture change
        /// does not update them.
        /// </summary>
        public static string CURRENTCULTURE_NUMBERSIGNS = CultureInfo.CurrentCulture.NumberFormat.PositiveSign + CultureInfo.CurrentCulture.NumberFormat.NegativeSign;
        public static string CURRENTCULTURE_DECIMAL_SEPARATOR = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;

        public const NumberStyles LOCALE_NUMBER_STYLE = NumberStyles.Number;

        /// <summary>
        /// Converts a specified value to RAW numeric values.
        /// Used when trying to convert a value from moduler to a global
        /// server/db.
        /// This conversion is based on given Culture.
        /// </summary>
        /// <param name="localeValue">
        /// local value. Value in the specified culture.
        /// </param>
        /// <param name="info">
        /// CultureInfo, a specific locale.
        /// </param>
        /// <param name="parsed">
        /// out ConversionStatus to check if the conversion was successful or not
        /// </param>
        /// <returns> raw value (for globalization) or the invariant zero value if the
        /// value is empty or could not be converted.
        /// </returns>
        public static string ConvertToRaw(string localeValue, CultureInfo info, out bool parsed)
        {
            return ConvertToRaw(localeValue, info.NumberFormat, out parsed);
        }

        /// <summary>
        /// Converts a specified value to RAW numeric values.
        /// Used when trying to convert a value from moduler to a global
        /// server/db.
        /// The conversion is based on the current culture setting.
        /// </summary>
        /// <param name="localeValue">
        /// local value. Value in the specified culture.
        /// </param>
        /// <param name="parsed">
        /// out ConversionStatus to check if the conversion was successful or not
        /// </param>
        /// <returns> raw value (for globalization) or the invariant zero value</returns>
        public static string ConvertToRaw(string localeValue, out bool parsed)
        {
            return ConvertToRaw(localeValue, CultureInfo.CurrentCulture.NumberFormat, out parsed);
        }

        /// <summary>
        /// Converts a specified value to RAW numeric values.
        /// Used when trying to convert a value from moduler to a global
        /// server/db.
        /// </summary>
        /// <param name="localeValue">
        /// local value. Value in the specified culture.
        /// </param>
        /// <param name="format"> 
        /// NumberFormat applicable.
        /// </param>
        /// <param name="parsed">
        /// out ConversionStatus to check if the conversion was successful or not.
        /// </param>
        /// <returns> raw value (for globalization) or the invariant zero value</returns>
        private static string ConvertToRaw(string localeValue, NumberFormatInfo format, out bool parsed)
        {
            parsed = false;

            // Failure and empty input both return "0", so the parsed flag is the only way to tell
            // them apart from a real zero.
            string zeroDecimal = (decimal.Zero).ToString(CultureInfo.InvariantCulture.NumberFormat);
            if (string.IsNullOrEmpty(localeValue))
            {
                return zeroDecimal;
            }

            decimal decValue;
            Exception e;
            // NumberStyles.Number accepts group separators and a leading or trailing sign in the
            // given culture, for example "1.234,5" under de-DE.
            parsed = ParseDecimal(localeValue, NumberStyles.Number, format, out decValue, out e);

            if (!parsed)
            {
                return zeroDecimal;
            }

            // Invariant output has no group separators, for example "-1234.5".
            return decValue.ToString(CultureInfo.InvariantCulture.NumberFormat);
        }

        /// <summary>
        /// Converts a specified value to locale formatted values.
        /// Used when trying to convert a global value to local value.
        /// The conversion is based on the current culture setting.
        /// </summary>
        /// <param name="rawValue">
        /// Raw valid decimal value
        /// </param>
        /// <param name="parsed">
        /// out ConversionStatus to check if the conversion was successful or not
        /// </param>
        /// <returns> converted value which is in the local specific culture or 
        /// the locale zero value to indicate that the decimal is not valid to be 
        /// parsed to locale
        /// </returns>
        public static string ConvertToLocale(string rawValue, out bool parsed)
        {
            parsed = false;

            // On failure the caller gets a locale zero and parsed false.
            string zeroDecimal = (decimal.Zero).ToString(CultureInfo.CurrentCulture.NumberFormat);
            if (string.IsNullOrEmpty(rawValue))
            {
                return zeroDecimal;
            }

            decimal decValue;
            Exception e;
            // Raw text may carry only a sign and a decimal point. A group separator makes the
            // parse fail.
            parsed = ParseDecimal(rawValue, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture.NumberFormat, out decValue, out e);
            if (parsed)
            {
                // A fresh CultureInfo is built because the current culture's NumberFormat can be
                // read-only, and setting NumberDecimalDigits on it would throw.
                NumberFormatInfo format = new CultureInfo(CultureInfo.CurrentCulture.Name).NumberFormat;
                int decimalCount = DecimalUtilsRaw.GetDecimalCount(rawValue);

                try
                {
                    // NumberDecimalDigits accepts 0 to 99. Out of range it is logged, and the
                    // culture default stays in use.
                    format.NumberDecimalDigits = decimalCount;
                }
                catch (ArgumentOutOfRangeException ex)
                {
                    RTCTrace.Msg(TraceLevel.Error, ex.StackTrace);             
                }

                // "N" adds group separators and rounds to the digit count set above.
                return decValue.ToString("N", format);
            }
            return zeroDecimal;
        }

        /// <summary>
        /// Checks the local value to see if it is a valid decimal under 
        /// one of the specific locales.
        /// </summary>
        /// <param name="localeValue">
        /// Locale value.
        /// </param>
        /// <param name="info">
        /// A specified CultureInfo
        /// </param>
        /// <returns>
        /// true if the value is a valid decimal in the given locale
        /// </returns>
        public static bool IsValidDecimalInLocale(string localeValue, CultureInfo info)
        {
            return IsValidDecimalInLocale(localeValue, info.NumberFormat);
        }

        /// <summary>
        /// Checks the current instance to see if it is in the Local format.
        /// Main check is if it is in MIN and MAX value
        /// A check for fractional part to check for more than 4 decimals.
        /// </summary>
        /// <param name="localeValue">
        /// a decimal number to validate for local regional value adherence.
        /// </param>
        /// <returns>true or false.</returns>
        public static bool IsValidDecimalInLocale(string localeValue)
        {
            return IsValidDecimalInLocale(localeValue, CultureInfo.CurrentCulture.NumberFormat);
        }

        /// <summary>
        /// Checks the current instance to see if it is in the Local format.
        /// Main check is if it is in MIN and MAX value
        /// A check for fractional part to check for more than 4 decimals.
        /// </summary>
        /// <param name="localeValue">
        /// a decimal number to validate for local regional value adherence.
        /// </param>
        /// <returns>true or false.</returns>
        private static bool IsValidDecimalInLocale(string localeValue, NumberFormatInfo format)
        {
            decimal parsedNumber = 0;
            Exception e;
            bool parsed = ParseDecimal(localeValue, NumberStyles.Number, format, out parsedNumber, out e);

            if (parsed)
            {
                // Both bounds are excluded, so the largest and smallest decimals themselves are
                // rejected.
                if ((parsedNumber > DecimalUtilsRaw.MIN_VALUE) && (parsedNumber < DecimalUtilsRaw.MAX_VALUE))
                {
                    string fractionalPart = GetFractionalPart(localeValue, format);
                    // At most four digits after the last locale decimal separator, matching the
                    // raw rule. An entry such as "1.5-" counts the sign as a digit here.
                    if (fractionalPart.Length <= 4)
                    {
                        return true;
                    }
                    return false;
                }
                return false;
            }
            return false;
        }


        /// <summary>
        /// Parse decimal method
        /// </summary>
        /// <param name="value">
        /// a value to parse. Can be both validate or invalid.
        /// </param>
        /// <param name="style">
        /// Valid number style for decimal value.
        /// </param>
        /// <param name="provider">
        /// A specified culture format
        /// </param>
        /// <param name="result">
        /// outbound value parsed as a decimal
        /// </param>
        /// <param name="e">
        /// outbound Exception if any 
        /// </param>
        /// <returns>
        /// true or false. False in case there was a parse error.
        /// </returns>
        public static bool ParseDecimal(string value, NumberStyles style, IFormatProvider provider, out decimal result, out Exception e)
        {
            e = null;
            result = (decimal)0;

            try
            {
                // decimal.Parse raises ArgumentNullException for null input, which is a subtype of
                // ArgumentException and is caught here.
                result = decimal.Parse(value, style, provider);
                return true;
            }
            catch (FormatException ex)
            {
                e = ex;
                RTCTrace.Exception(ex);
            }
            catch (ArgumentException ex)
            {
                e = ex;
                RTCTrace.Exception(ex);
            }
            catch (OverflowException ex)
            {
                e = ex;
                RTCTrace.Exception(ex);
            }

            return false;
        }

        /// <summary>
        /// Converts a specified value to locale values acceptable for the factory.
        /// RAW format to LOCALE format.
        /// </summary>
        /// <param name="rawValue">
        /// a string raw value
        /// </param>
        /// <param name="parsed">
        /// An outbound value telling the conversion was successful or not.
        /// </param>
        /// <returns>
        /// A string value of converted value.
        /// An empty string is sent in case the value could not be converted.
        /// </returns>
        private static string ConvertToLocaleInternal(string rawValue, out bool parsed)
        {
            // This variant returns empty on failure, not a zero value.
            parsed = false;

            if (!DecimalUtilsRaw.IsValidDecimalRaw(rawValue))
            {
                return string.Empty;
            }

            StringBuilder builder = new StringBuilder();

            BigInteger integerPart = DecimalUtilsRaw.GetIntegerPart(rawValue);
            BigInteger fractionalPart = DecimalUtilsRaw.GetFractionalPart(rawValue);

            if (integerPart != null)
            {
                if (integerPart.IsNegative)
                {
                    builder.Append(CultureInfo.CurrentCulture.NumberFormat.NegativeSign);
                }
                builder.Append(integerPart.ToString());
            }

            if (fractionalPart != null)
            {
                builder.Append(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
                builder.Append(fractionalPart.ToString());
            }

            parsed = true;
            return builder.ToString();
        }

        /// <summary>
        /// Converts a specified value to RAW numeric values.
        /// Used when trying to convert a value from moduler to a global
        /// server/db.
        /// </summary>
        /// <param name="localeValue">
        /// a string value probably converted value.
        /// </param>
        /// <param name="parsed">
        /// An outbound value telling the conversion was successful or not.
        /// </param>
        /// <returns>
        /// A string value of converted value.
        /// An empty string is sent in case the value could not be converted.
        /// </returns>
        private static string ConvertToRawInternal(string localeValue, out bool parsed)
        {
            parsed = false;

            if (string.IsNullOrEmpty(localeValue))
            {
                return string.Empty;
            }

            if (!DecimalUtilsLocale.IsValidDecimalInLocale(localeValue))
            {
                return string.Empty;
            }

            string sanitizedValue = string.Empty;
            StringBuilder sanitizedBuilder = new StringBuilder();

            // Leading signs are tried before trailing ones and plus before minus. The sign is
            // moved to the front in invariant form, so "100-" becomes "-100".
            if (HasLeadingSign(localeValue, CultureInfo.CurrentCulture.NumberFormat.PositiveSign))
            {
                sanitizedBuilder.Insert(0, DecimalUtilsRaw.INVARIANT_DECIMAL_POSITIVE_SIGN);
                sanitizedValue = RemoveLeadingSign(localeValue, CultureInfo.CurrentCulture.NumberFormat.PositiveSign);
            }
            else if (HasLeadingSign(localeValue, CultureInfo.CurrentCulture.NumberFormat.NegativeSign))
            {
                sanitizedBuilder.Insert(0, DecimalUtilsRaw.INVARIANT_DECIMAL_NEGATIVE_SIGN);
                sanitizedValue = RemoveLeadingSign(localeValue, CultureInfo.CurrentCulture.NumberFormat.NegativeSign);
            }
            else if (HasTrailingSign(localeValue, CultureInfo.CurrentCulture.NumberFormat.PositiveSign))
            {
                sanitizedBuilder.Insert(0, DecimalUtilsRaw.INVARIANT_DECIMAL_POSITIVE_SIGN);
                sanitizedValue = RemoveTrailingSign(localeValue, CultureInfo.CurrentCulture.NumberFormat.PositiveSign);
            }
            else if (HasTrailingSign(localeValue, CultureInfo.CurrentCulture.NumberFormat.NegativeSign))
            {
                sanitizedBuilder.Insert(0, DecimalUtilsRaw.INVARIANT_DECIMAL_NEGATIVE_SIGN);
                sanitizedValue = RemoveTrailingSign(localeValue, CultureInfo.CurrentCulture.NumberFormat.NegativeSign);
            }

            // With no sign found, the sanitized text stays empty and the input is used unchanged.
            if (string.IsNullOrEmpty(sanitizedValue))
            {
                sanitizedBuilder.Append(localeValue);
            }
            else
            {
                sanitizedBuilder.Append(sanitizedValue);
            }

            // Only the decimal separator is replaced. A value still holding group separators then
            // fails the raw check below.
            sanitizedBuilder.Replace(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, DecimalUtilsRaw.INVARIANT_DECIMAL_SEPARATOR.ToString());
            if (DecimalUtilsRaw.IsValidDecimalRaw(sanitizedBuilder.ToString()))
            {
                parsed = true;
                return sanitizedBuilder.ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// Check if a local value is a number with an optional leading or
        /// trailing sign.
        /// Eg: "100-"
        /// </summary>
        /// <param name="localeValue">
        /// a decimal value that has to be checked.
        /// </param>
        /// <returns>
        /// true if the whole value matches one of the local number patterns
        /// </returns>
        private static bool IsValidDecimalInLocaleInternal(string localeValue)
        {
            // Culture signs and separator are put into character classes unescaped.
            string pattern = "([" + CURRENTCULTURE_NUMBERSIGNS + "]{0,1})(\\d{1,})";
            string pattern_floating = "([" + CURRENTCULTURE_NUMBERSIGNS + "]{0,1})(\\d{1,})([" +
                CURRENTCULTURE_DECIMAL_SEPARATOR + "])(\\d{1,})";
            string pattern_leadingsigns = "(\\d{1,})([" + CURRENTCULTURE_NUMBERSIGNS + "]{0,1})";
            string pattern_leadingsign_floating = "(\\d{1,})([" + CURRENTCULTURE_DECIMAL_SEPARATOR + "])(\\d{1,})([" +
                CURRENTCULTURE_NUMBERSIGNS + "]{0,1})";

            System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(localeValue, pattern);
            System.Text.RegularExpressions.Match mF = System.Text.RegularExpressions.Regex.Match(localeValue, pattern_floating);

            System.Text.RegularExpressions.Match mL = System.Text.RegularExpressions.Regex.Match(localeValue, pattern_leadingsigns);
            System.Text.RegularExpressions.Match mLF = System.Text.RegularExpressions.Regex.Match(localeValue, pattern_leadingsign_floating);

            return m.Value.Equals(localeValue) || mF.Value.Equals(localeValue) ||
                    mL.Value.Equals(localeValue) || mLF.Value.Equals(localeValue);
        }

        private static bool HasLeadingSign(string localeValue, string sign)
        {
            if (string.IsNullOrEmpty(localeValue))
            {
                return false;
            }
            int startAtIndex = localeValue.IndexOf(sign);

            if (startAtIndex.Equals(0))
            {
                return true;
            }
            return false;
        }

        private static bool HasTrailingSign(string localeValue, string sign)
        {
            if (string.IsNullOrEmpty(localeValue))
            {
                return false;
            }
            int startAtIndex = localeValue.LastIndexOf(sign);

            // LastIndexOf never returns more than the length, so in effect only the not-found case
            // leaves here.
            if (startAtIndex < 0 || startAtIndex > localeValue.Length)
            {
                return false;
            }

            // A match ends at the last character only, for example "100-" where 3 plus 1 is 4.
            if (startAtIndex + sign.Length == localeValue.Length)
            {
                return true;
            }
            return false;
        }

        private static string RemoveLeadingSign(string localeValue, string sign)
        {
            if (string.IsNullOrEmpty(localeValue))
            {
                return string.Empty;
            }
            if (string.IsNullOrEmpty(sign))
            {
                return localeValue;
            }
            // When the sign is not at the edge the result is empty, not the input.
            if (!HasLeadingSign(localeValue, sign))
            {
                return string.Empty;
            }
            int startAtIndex = localeValue.IndexOf(sign);
            return localeValue.Remove(startAtIndex, sign.Length);
        }

        private static string RemoveTrailingSign(string localeValue, string sign)
        {
            if (string.IsNullOrEmpty(localeValue))
            {
                return string.Empty;
            }
            if (string.IsNullOrEmpty(sign))
            {
                return localeValue;
            }

            if (!HasTrailingSign(localeValue, sign))
            {
                return string.Empty;
            }
            int startAtIndex = localeValue.LastIndexOf(sign);
            return localeValue.Remove(startAtIndex, sign.Length);
        }

        /// <summary>
        /// Get the fractional part of a value for a specific decimalseparator
        /// Eg: 100.0 this method separates out 0
        /// </summary>
        /// <param name="localeValue">a local value string.</param>
        /// <param name="format">a given NumberFormatInfo for Numeric values or formats</param>
        /// <returns>
        /// An empty string or the fractional part of a decimal.
        /// </returns>
        private static string GetFractionalPart(string localeValue, NumberFormatInfo format)
        {
            if (string.IsNullOrEmpty(localeValue))
            {
                return string.Empty;
            }

            if (format == null)
            {
                return string.Empty;
            }

            // Uses the last separator, so with a multi-character separator the text after its
            // final occurrence is taken.
            int startAtIndex = localeValue.LastIndexOf(format.NumberDecimalSeparator);

            if (startAtIndex < 0)
            {
                return string.Empty;
            }

            int startAt = startAtIndex + format.NumberDecimalSeparator.Length;
            // A value that ends with the separator, such as "100.", has an empty fractional part.
            if (startAt >= localeValue.Length)
            {
                return string.Empty;
            }
            try
            {

                string fractionalPart = localeValue.Substring(startAt);

                if (fractionalPart == null)
                {
                    return string.Empty;
                }
                return fractionalPart;
            }
            // Just for extra safety
            catch (ArgumentException e)
            {
                RTCTrace.Exception(e);
            }
            return string.Empty;
        }
    }
}
