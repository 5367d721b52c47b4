/*
 * Converts a Literal into a bitmap of its icon. There is an empty bitmap when IconURL is null or
 * when building the image throws, and the error is logged as a warning. Null stays null, and any
 * other value becomes its ToString text. ConvertBack is not supported.
 */
using System;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using System.Diagnostics;

using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.workitem.ui.explorer.attributes;


namespace com.ibm.team.workitem.ui.utils.converters
{
    public class LiteralToImageConverter : IValueConverter
    {

        public Object Convert(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            if(value != null)
            {
                if (value is Literal)
                {
                    Literal literal = (Literal) value; 
                    try
                    {
                        // The BitmapImage constructor can throw for an unusable URI. The catch
                        // keeps the exception out of the binding and still returns an image
                        // object.
                        return (literal.IconURL != null) ? new BitmapImage(literal.IconURL) : new BitmapImage();
                    }
                    catch (Exception e)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, e.Message);
                        return new BitmapImage();
                    }
                }
            }
            else
            {
                return null;
            }

            // Reached only for non-null values that are not Literals.
            return value.ToString();
        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

    }
}
