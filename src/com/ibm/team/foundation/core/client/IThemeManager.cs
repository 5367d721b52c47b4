using System;
using System.Windows;
using System.Windows.Media;

namespace com.ibm.team.foundation.core.client 
{
    /// <summary>
    /// Theme colours and resources supplied by the host, so core UI can follow the active theme.
    /// </summary>
    public interface IThemeManager
    {
        /// <summary>
        /// Returns the color for the window text as Color Code ( example: #FFFFFF)
        /// </summary>
        /// <returns></returns>
        String GetWindowTextString();

        /// <summary>
        /// Returns the color code (example: 85% #3B87A7) for the contributors list in file annotation
        /// This color code is generated as a function of the current theme's combo text and window text colors .
        /// </summary>
        /// <returns></returns>
        String GetColorStringForConributor();

        /// <summary>
        /// Returns conflict background color
        /// </summary>
        /// <returns></returns>
        SolidColorBrush GetSolidColorForConflict();

        /// <summary>
        /// Returns the window text color
        /// </summary>
        /// <returns></returns>
        SolidColorBrush GetSolidColorForWindowText();

        /// <summary>
        /// Returns the window background color
        /// </summary>
        /// <returns></returns>
        Color GetWindowColor();

        /// <summary>
        /// Returns the resource dictionary for styling the controls
        /// </summary>
        /// <returns></returns>
        Uri GetResourceDictionaryUri();

        /// <summary>
        /// Returns resource dictionary
        /// </summary>
        /// <returns></returns>
        ResourceDictionary GetResourceDictionary();

        /// <summary>
        /// Returns deleted text color as SolidColorBrush for light themes.
        /// </summary>
        /// <returns></returns>
        SolidColorBrush GetSolidColorForDeletedText();
    }
}
