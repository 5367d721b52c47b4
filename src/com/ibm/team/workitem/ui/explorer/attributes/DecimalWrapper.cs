#region Using directives


using System;

#endregion

namespace com.ibm.team.workitem.ui.explorer.attributes
{
    /// <summary>
    /// Represents a decimal number in both RAW and CURRENT_LOCALE value types
    /// </summary>
    public class DecimalWrapper : IComparable
    {

        /// <summary>
        /// Tells whether the locale text came from real input or conversion. When false,
        /// LocaleValue falls back to the raw text.
        /// </summary>
        private bool parsedInLocale;
        private bool parsedInRaw;

        private bool isNegative;

        /// <summary>
        /// Decimal wrapper value in current locale.
        /// Falls back to the raw value if no locale value could be parsed.
        /// </summary>
        public string LocaleValue
        {
            get
            {
                if (parsedInLocale)
                {
                    return localeValue;
                }
                else
                {
                    return RawValue;
                }
            }
        }

        /// <summary>
        /// Decimal wrapper value in INVARIANT GLOBALIZATION(RAW)
        /// </summary>
        public string RawValue
        {
            get
            {
                return rawValue;
            }
        }

        /// <summary>
        /// Indicates true or false if the number is negative.
        /// Used for data orchestration
        /// </summary>
        public bool IsNegative
        {
            get { return isNegative; }
        }

        /// <summary>
        /// Constructor.
        /// Creates a decimal wrapper object from given raw value.
        /// </summary>
        /// <param name="rawValue">
        /// decimal value in invariant globalization and format.
        /// </param>
        public DecimalWrapper(string rawValue)
            : this(rawValue, DecimalInputValueType.RAW)
        {
        }

        private string localeValue = string.Empty;
        private string rawValue = string.Empty;

        /// <summary>
        /// Constructor.
        /// Creates a decimal wrapper object from given value.
        /// </summary>
        /// <param name="value">
        /// string value of the decimal.
        /// </param>
        /// <param name="type">
        /// Type of the value passed.
        /// CURRENT_LOCALE or RAW
        /// </param>
        /// <see cref="DecimalInputValueType"/>
        public DecimalWrapper(string value, DecimalInputValueType type)
        {
            // For null or empty input both texts stay empty, both flags stay false and the value
            // is not negative.
            if (string.IsNullOrEmpty(value))
            {
                return;
            }

            DecimalInputValueType types = type;
            switch (types)
            {
                case DecimalInputValueType.CURRENT_LOCALE:
                    // Locale input is kept as typed. The raw text is derived and becomes "0" when
                    // it does not parse, so a bad entry compares as zero.
                    this.localeValue = value;
                    this.parsedInLocale = true;

                    this.rawValue = DecimalUtilsLocale.ConvertToRaw(localeValue, out this.parsedInRaw);

                    // The sign is always taken from the raw text, whichever form was given.
                    this.isNegative = DecimalUtilsRaw.IsNegative(rawValue);
                    break;

                case DecimalInputValueType.RAW:
                default:
                    this.rawValue = value;
                    this.parsedInRaw = true;

                    // From raw input, for example "1234.50" under en-US gives "1,234.50", keeping
                    // the two decimals.
                    this.localeValue = DecimalUtilsLocale.ConvertToLocale(this.rawValue, out this.parsedInLocale);

                    this.isNegative = DecimalUtilsRaw.IsNegative(rawValue);
                    break;
            }
        }

        /// <summary>
        /// Returns locale based display value
        /// </summary>
        /// <returns>
        /// string 
        /// </returns>
        public override string ToString()
        {
            return this.LocaleValue;
        }

        /// <summary>
        /// Returns HashCode.
        /// </summary>
        /// <returns>
        /// int
        /// </returns>
        public override int GetHashCode()
        {
            // Uses reference identity, so two wrappers that compare as 0 still hash differently.
            return base.GetHashCode();
        }

        /// <summary>
        /// Compares two decimal wrapper objects.
        /// Test for equality, smaller or larger.
        /// </summary>
        /// <param name="obj">
        /// a decimal wrapper object
        /// </param>
        /// <returns>
        /// less than 0 - if this value is smaller
        /// 0 - if equal, or if either value overflows
        /// greater than 0 - if this value is larger
        /// </returns>
        public int CompareTo(object obj)
        {
            DecimalWrapper other = obj as DecimalWrapper;
            if (other == null)
            {
                throw new ArgumentException("Expecting object of type DecimalWrapper");
            }

            decimal originalNumber, otherNumber;
            Exception e1 = null;
            Exception e2 = null;

            DecimalUtilsLocale.ParseDecimal(this.RawValue, System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowLeadingSign, System.Globalization.CultureInfo.InvariantCulture.NumberFormat, out originalNumber, out e1);
            DecimalUtilsLocale.ParseDecimal(other.RawValue, System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowLeadingSign, System.Globalization.CultureInfo.InvariantCulture.NumberFormat, out otherNumber, out e2);

            // Only overflow makes the values compare equal. Other parse failures leave the number
            // at 0 and are compared as zero.
            if ((e1 != null && (e1.GetType().Equals(typeof(OverflowException)))) ||
                (e2 != null && (e2.GetType().Equals(typeof(OverflowException)))))
            {
                return 0;
            }

            return originalNumber.CompareTo(otherNumber);
        }

        /// <summary>
        /// Digit string comparison helpers, with the sign passed on separately.
        /// </summary>
        private int IntegralPartCompare(DecimalWrapper other)
        {
            string thisNormalized = DecimalUtilsRaw.NormalizeNumber(this.RawValue);
            string otherNormalized = DecimalUtilsRaw.NormalizeNumber(other.RawValue);

            string thisIntegralNormalized = DecimalUtilsRaw.ParseIntegerPart(thisNormalized);
            string otherIntegralNormalized = DecimalUtilsRaw.ParseIntegerPart(otherNormalized);

            BigInteger thisBignumber = new BigInteger(thisIntegralNormalized, this.IsNegative);
            BigInteger otherBignumber = new BigInteger(otherIntegralNormalized, other.IsNegative);

            return BigInteger.RightToLeftCompare(thisBignumber, otherBignumber);
        }

        private int FractionalPartCompare(DecimalWrapper other)
        {
            string thisNormalized = DecimalUtilsRaw.NormalizeNumber(this.RawValue);
            string otherNormalized = DecimalUtilsRaw.NormalizeNumber(other.RawValue);

            string thisFractionalNormalized = DecimalUtilsRaw.ParseFractionalPart(thisNormalized);
            string otherFractionalNormalized = DecimalUtilsRaw.ParseFractionalPart(otherNormalized);

            BigInteger thisBignumber = new BigInteger(thisFractionalNormalized, this.IsNegative);
            BigInteger otherBignumber = new BigInteger(otherFractionalNormalized, other.IsNegative);

            return BigInteger.LeftToRightCompare(thisBignumber, otherBignumber);
        }
    }
}
