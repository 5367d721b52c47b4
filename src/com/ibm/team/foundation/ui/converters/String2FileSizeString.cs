using System;
using System.Linq;
using System.Text;
using System.Windows.Data;

namespace com.ibm.team.foundation.ui.converters {
    [ValueConversion( typeof(Int64), typeof(string) )]
    public class String2FileSizeString : IValueConverter {
        private static string Bytes = "bytes";
        private static string KiloBytes = "KB";
        private static string MegaBytes = "MB";
        private static string GigaBytes = "GB";
        private static string TeraBytes = "TB";
        private static long KB = 1024;
        private static long MB = KB * 1024;
        private static long GB = MB * 1024;
        private static long TB = GB * 1024;
        static int numDigits = 2;

        public object Convert( object value, Type targetType, object parameter, System.Globalization.CultureInfo culture ) {
            // Expects a string holding an integer. A null, a non-numeric value or a non-string
            // value throws.
            long length = Int64.Parse( (string)value );

            return GetSizeRepr( length );
        }

        /// <summary>
        /// Uses the largest binary unit that fits at least once. For example, 1536 gives "1.5 KB"
        /// and 500 gives "500 bytes".
        /// </summary>
        public string GetSizeRepr( long size ) {
            string body;

            // Negative sizes fall through every test and print as bytes.
            if ( size / TB > 0 ) {
                body = getStringRepresentation( size, TB, numDigits ) + " " + TeraBytes;
            } else if ( size / GB > 0 ) {
                body = getStringRepresentation( size, GB, numDigits ) + " " + GigaBytes;
            } else if ( size / MB > 0 ) {
                body = getStringRepresentation( size, MB, numDigits ) + " " + MegaBytes;
            } else if ( size / KB > 0 ) {
                body = getStringRepresentation( size, KB, numDigits ) + " " + KiloBytes;
            } else {
                body = size + " " + Bytes;
            }
            return body;
        }

        /**
         * Converts size into a decimal representation with fixed number of digits after
         * the point it is divided by an appropriately chosen divisor. 
         */
        private string getStringRepresentation( long length, long maxSize, int numDigitsAfterPoint ) {
            string mantissa = getMantissa( length, maxSize );
            string decimalRepr = getFixPointDigits( length, maxSize, numDigitsAfterPoint );

            return mantissa + "." + decimalRepr;
        }

        private string getMantissa( long num, long divisor ) {
            return ( num / divisor ).ToString();
        }

        /// <summary>
        /// Truncates rather than rounds to numDigits. For example, 1234 / 1024 leaves 210,
        /// 0.205078125, so "20".
        /// </summary>
        private string getFixPointDigits( long num, long divisor, int numDigits ) {
            long remainder = num % divisor;
            double remainderFraction = ( double )remainder / ( double )divisor;
            StringBuilder sb = new StringBuilder();
            string digits = remainderFraction.ToString( "0.###############", System.Globalization.CultureInfo.InvariantCulture );
            int digitsSeperatorPosition = digits.IndexOf( '.' );

            // If the decimal point exists and there is something 
            // after it, start scanning digits from the first digit after the point
            if ( digitsSeperatorPosition != -1 && digitsSeperatorPosition + 1 < digits.Length ) {
                // When the fraction is exactly 0, there is no point, so digits stays "0" and the
                // result ends in ".0".
                digits = digits.Substring( digitsSeperatorPosition + 1 );
            }

            // If we ask to show more digits that what we have (or actually
            // there weren't any digits after the point at all),
            // show the result without modification
            if (digits.Length <= numDigits) {
                // Shorter fractions are not padded. For example, 1.5 KB prints with a single
                // digit.
                sb.Append( digits );
            }
            else {
                // Get numDigits digits starting from the top
                for (int i=0;i < numDigits;i++) {
                    sb.Append( digits.ElementAt( i ) );
                }
            }
            return sb.ToString();
        }

        public object ConvertBack( object value, Type targetType, object parameter, System.Globalization.CultureInfo culture ) {
            throw new NotImplementedException();
        }
    }
}
