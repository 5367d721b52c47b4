/*
 * Supplies the client's theme colours by asking ThemeColorProvider for named Visual Studio brushes
 * and returning them as brushes, colours or brush strings. It also loads a resource dictionary
 * from this assembly's themes XAML on first request and reuses it afterwards.
 */
using System;
using System.Windows;
using System.Windows.Media;
using com.ibm.team.foundation.core.client;
using Microsoft.VisualStudio.PlatformUI;

namespace com.ibm.team.foundation.ui.themes
{
    public class VisualStudioThemeManager : IThemeManager
    {
        private ResourceDictionary resourceDictionary;

        public String GetWindowTextString()
        {
            return ThemeColorProvider.GetThemedColor(ThemeColors.WindowTextKey).Brush.ToString();
        }

        public String GetColorStringForConributor()
        {
            // The window colour is the background: contributor text uses light blue on a dark
            // window and dark blue on a light one, returned as the brush's string form.
            return ThemeColorProvider.GetLabelFontColor(ThemeColorProvider.GetThemedColor(ThemeColors.WindowKey), ThemeColorProvider.GetThemedColor(ThemeColors.FontLightBlue).Brush, ThemeColorProvider.GetThemedColor(ThemeColors.FontDarkBlue).Brush).ToString();
        }

        public SolidColorBrush GetSolidColorForConflict()
        {
            return ThemeColorProvider.GetThemedColor(ThemeColors.FontMediumBrown).Brush as SolidColorBrush;
        }

        public SolidColorBrush GetSolidColorForWindowText()
        {
            return (SolidColorBrush)ThemeColorProvider.GetThemedColor(ThemeColors.WindowTextKey).Brush;
        }
        public SolidColorBrush GetSolidColorForDeletedText()
        {
            return (SolidColorBrush)ThemeColorProvider.GetThemedColor(ThemeColors.GrayText).Brush;
        }

        public Color GetWindowColor()
        {
            return ThemeColorProvider.GetThemedColor(ThemeColors.WindowKey).Color;
        }

        public Uri GetResourceDictionaryUri()
        {            
            // Pack URI that names the ThemesResourceDictionary.xaml resource inside the UiUtils_VS
            // assembly.
            return new Uri("pack://application:,,,/UiUtils_VS;component/themes/ThemesResourceDictionary.xaml", UriKind.Absolute);
        }

        public ResourceDictionary GetResourceDictionary()
        {
            // Loaded on first use; later calls return the same instance.
            if (resourceDictionary == null)
            {
                resourceDictionary = new ResourceDictionary() { Source = GetResourceDictionaryUri() };
            }
            return resourceDictionary;
        }
    }
}
