/*
 * Builds a BitmapImage from a Uri value. Any other value, including null, gets an empty bitmap, so
 * the binding target always receives an image object. A failed load is logged as a warning and
 * also gives an empty bitmap. ConvertBack throws an exception carrying the ConverterException
 * resource text.
 */
using System;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using com.ibm.team.RTC.NET.diagnostic;
using System.Diagnostics;
using com.ibm.team.workitem.ui.resources;

namespace com.ibm.team.workitem.ui.utils.converters
{
    public class UriToImageConverter : IValueConverter
    {

        public Object Convert(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is Uri)
            {
                try
                {
                    Uri literal = (Uri) value; 

                    // The constructor can throw for a URI it cannot load; the catch below turns
                    // that into an empty image.
                    return new BitmapImage(literal);
                }
                catch (Exception e)
                {
                    RTCTrace.Msg(TraceLevel.Warning, e.Message);
                    return new BitmapImage();
                }
            }
            else
            {
                return new BitmapImage();
            }


        }

        public Object ConvertBack(Object value, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            // Reverse conversion is not supported, so bindings must be one-way.
            throw new Exception(WorkItemUILibraryResources.ConverterException);
        }

    }
}
