/*
 * Converts a picker row, a WorkspaceViewModel, into its icon. Streams get the stream icon and
 * workspaces the workspace icon. A null value or the shared separator entry gets no image.
 * Conversion is one-way.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Resources;
using System.Globalization;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.client;
using System.Xaml;
using Type = System.Type;
using System.IO;

namespace com.ibm.team.scm.ui.wizards.changeflowtarget
{
    [ValueConversion(typeof(String), typeof(ImageSource))]
    public class ImageConverter : IValueConverter
    {
        private WorkspaceViewModel DummyWorkspace = ChangeFlowTargetConstants.DUMMY_WORKSPACE;
        private BitmapImage streamIcon = new BitmapImage(new Uri("..\\..\\images\\stream_obj.gif", UriKind.Relative));
        private BitmapImage workspaceIcon = new BitmapImage(new Uri("..\\..\\images\\workspace_obj.gif", UriKind.Relative));

        private BitmapImage separatorIcon = new BitmapImage(new Uri("..\\..\\images\\Jazz_16.gif", UriKind.Relative));

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            // The separator is recognised by reference to the shared DUMMY_WORKSPACE instance. The
            // cast expects every non-null value to be a WorkspaceViewModel.
            if ((object)(WorkspaceViewModel)value == (object)DummyWorkspace)
            {
                return null;
            }

            if (((WorkspaceViewModel)value).Workspace.Stream)
            {
                return streamIcon;
            }
            else
            {
                return workspaceIcon;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way only, and any attempt to convert back throws.
            throw new NotSupportedException();
        }
    }
}
