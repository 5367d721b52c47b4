/*
 * Maps each bound list entry to the foreground brush it is drawn with, for a WPF binding.
 * Conversion is one-way and stateless apart from brushes built once per converter instance.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Resources;
using System.Globalization;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.client;
using System.Xaml;
using Type = System.Type;

namespace com.ibm.team.scm.ui.wizards.changeflowtarget
{
    /// <summary>
    /// Greys out the separator row and draws every other entry in black.
    /// </summary>
    [ValueConversion(typeof(String), typeof(ImageSource))]
    public class FontColorConverter : IValueConverter
    {
        /// <summary>
        /// Convert compares by reference, so only this exact shared instance counts as the
        /// separator; an equal-looking copy is drawn black.
        /// </summary>
        private WorkspaceViewModel DummyWorkspace = ChangeFlowTargetConstants.DUMMY_WORKSPACE;
        /// <summary>
        /// Created once per converter and returned on every call rather than allocated per
        /// conversion.
        /// </summary>
        private Brush BlackBrush = new SolidColorBrush(System.Windows.Media.Colors.Black);
        private Brush GrayBrush = new SolidColorBrush(System.Windows.Media.Colors.LightGray);

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A value that is not a WorkspaceViewModel makes this cast throw.
            if ((object)(WorkspaceViewModel)value == (object)DummyWorkspace)
            {
                return GrayBrush;
            }

            return BlackBrush;
        }

        /// <summary>
        /// Bindings using this converter must be one-way, since converting back always throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
