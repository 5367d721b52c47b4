/*
 * Picks the icon shown for an item in the workspace/stream picker as a one-way WPF binding
 * converter. A null value or the placeholder workspace item gets no image, an item whose workspace
 * is flagged as a stream gets the stream icon, and any other item gets the workspace icon.
 */
using System;
using System.Windows.Data;
using com.ibm.team.scm.ui.resources;
using System.Windows.Media.Imaging;
using System.Windows;

namespace com.ibm.team.scm.ui.usercontrols.workspacestreampicker
{
    [ValueConversion(typeof(string), typeof(System.Windows.Media.ImageSource))]
    public class WorkspaceStreamPickerImageConverter : IValueConverter
    {
        private WorkspaceStreamItem DummyWorkspace = WorkspaceStreamPickerConstants.DUMMY_WORKSPACE;

        /// <summary>
        /// The bitmaps are created once per converter instance, and every conversion made by that
        /// instance returns the same objects.
        /// </summary>
        private BitmapImage streamIcon = new BitmapImage(new Uri(@"..\..\images\stream_obj.gif", UriKind.Relative));
        private BitmapImage workspaceIcon = new BitmapImage(new Uri(@"..\..\images\workspace_obj.gif", UriKind.Relative));
        private BitmapImage separatorIcon = new BitmapImage(new Uri(@"..\..\images\Jazz_16.gif", UriKind.Relative));

        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return null;
            // The casts throw InvalidCastException if the bound value is not a
            // WorkspaceStreamItem.
            if ((WorkspaceStreamItem)value == DummyWorkspace)
                return null;
            if (((WorkspaceStreamItem)value).Workspace.Stream)
                return streamIcon;
            return workspaceIcon;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
