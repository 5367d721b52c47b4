/*
 * Supplies WPF helpers for the file browser tree. Converter turns a string image path into an
 * image source from SCMImageCollection. FileBrowserTemplateSelector picks a data template from the
 * item type of each RepositoryItemViewModel.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;

using com.ibm.team.scm.ui.itemssources.filebrowser;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.scm.ui.usercontrols.filebrowser
{
    [ValueConversion(typeof(RepositoryItemViewModel), typeof(ImageSource))]
    class Converter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only string values are converted; null or any other type gives null, so the bound
            // image stays empty.
            if (value != null && value is string)
            {
                // get image source for OS image
                string imagePath = value as string;
                
                return SCMImageCollection.GetImageSource(imagePath);
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Conversion is one-way; a binding that writes back raises NotSupportedException.
            throw new NotSupportedException();
        }

        #endregion
    }

    public class FileBrowserTemplateSelector : DataTemplateSelector
    {
        public DataTemplate ComponentDataTemplate { get; set; }

        public DataTemplate FolderDataTemplate { get; set; }

        public DataTemplate FileDataTemplate { get; set; }

        public DataTemplate SymLinkDataTemplate { get; set; }

        public DataTemplate DefaultDataTemplate { get; set; }

        /// <summary>
        /// Returns null for nodes that are not RepositoryItemViewModel. Any exception while
        /// selecting is logged as a warning, and null is returned.
        /// </summary>
        public override DataTemplate SelectTemplate(
            object node, DependencyObject container)
        {
            try
            {
                RepositoryItemViewModel model = node as RepositoryItemViewModel;
                if (node != null && model != null)
                {
                    switch (model.ItemType)
                    {
                        case RepositoryItemType.COMPONENT:
                            return ComponentDataTemplate;
                        case RepositoryItemType.FOLDER:
                            return FolderDataTemplate; 
                        case RepositoryItemType.FILE:
                            return FileDataTemplate;
                        case RepositoryItemType.SYM_LINK:
                            return SymLinkDataTemplate;
                        // Item types other than the four listed share DefaultDataTemplate; a
                        // template property that was never set makes the selector return null for
                        // that type.
                        default:
                            return DefaultDataTemplate;
                    }
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, "Error getting TemplateHandler: " + e.ToString());
            }
            return null;
        }
    }
}
