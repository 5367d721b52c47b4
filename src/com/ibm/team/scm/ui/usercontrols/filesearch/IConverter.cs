/*
 * A WPF value converter that turns a string key into an image from SCMImageCollection. Null and
 * values that are not strings become null, even though the attribute names FileViewObject as the
 * source type. Converting back always throws NotSupportedException.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;
using com.ibm.team.scm.ui.searchdata;

namespace com.ibm.team.scm.ui.usercontrols.filesearch
{
    [ValueConversion( typeof( FileViewObject ), typeof( ImageSource ) )]
    class IConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert( object value, Type targetType, object parameter, System.Globalization.CultureInfo culture )
        {
            if( value != null && value is string )
            {
                String key = value as String;
                return SCMImageCollection.GetImageSource( key );
            }

            return null;
        }

        public object ConvertBack( object value, Type targetType, object parameter, System.Globalization.CultureInfo culture )
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
