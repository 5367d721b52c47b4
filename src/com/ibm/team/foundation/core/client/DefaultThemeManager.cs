/*
 * Supplies fallback theme values: text colors as HTML strings taken from system colors, fixed WPF
 * brushes for conflict, window and deleted text, the system window color converted to a WPF color,
 * and a resource dictionary loaded once from a pack URI.
 */
using System;
using System.Windows.Media;
using System.Windows;
using System.Drawing;

namespace com.ibm.team.foundation.core.client
{
    public class DefaultThemeManager : IThemeManager
    {
        private ResourceDictionary resourceDictionary;

        #region Public Members

        public string GetWindowTextString()
        {
            return ColorTranslator.ToHtml(System.Drawing.SystemColors.WindowText);
        }

        public string GetColorStringForConributor()
        {
            // Returns the same value as GetWindowTextString.
            return ColorTranslator.ToHtml(System.Drawing.SystemColors.WindowText);
        }

        public SolidColorBrush GetSolidColorForConflict()
        {
            // Each call creates a new brush instead of sharing one.
            return new SolidColorBrush(Colors.Brown);
        }

        public SolidColorBrush GetSolidColorForWindowText()
        {
            return new SolidColorBrush(Colors.Black);
        }

        public SolidColorBrush GetSolidColorForDeletedText()
        {
            return new SolidColorBrush(Colors.Gray);
        }

        public System.Windows.Media.Color GetWindowColor()
        {
            var windowColor = System.Drawing.SystemColors.Window;
            // Copies alpha, red, green and blue one to one, because System.Drawing and WPF use
            // separate color types.
            return System.Windows.Media.Color.FromArgb(windowColor.A, windowColor.R, windowColor.G, windowColor.B);
        }

        public Uri GetResourceDictionaryUri()
        {
            return new Uri("pack://application:,,,/Core;component/client/DefaultResourceDictionary.xaml", UriKind.Absolute);
        }

        public ResourceDictionary GetResourceDictionary()
        {
            // Builds the dictionary on the first call and caches it; setting Source loads the XAML
            // at that moment, so a missing resource fails on that first call.
            return resourceDictionary ?? (resourceDictionary = new ResourceDictionary {Source = GetResourceDictionaryUri()});
        }

        #endregion
    }
}
