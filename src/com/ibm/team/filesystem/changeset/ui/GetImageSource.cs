/*
 * Passes any bound value through unchanged and is shared through the static Instance; ConvertBack
 * always throws, so it only fits one-way bindings.
 */
namespace com.ibm.team.filesystem.changeset.ui
{
    using System;
    using System.Windows.Data;
    using System.Windows;

    public class GetImageSource : IValueConverter
    {
        public static GetImageSource Instance = new GetImageSource();

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new Exception("The method or operation is not implemented.");
        }
    }
}
