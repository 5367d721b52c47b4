using System;
using System.Globalization;
using System.Windows;

namespace com.ibm.team.foundation.ui.labels
{
    /// <summary>
    /// Pieces of the style sheets that the HTML views of the client write: colours and fonts as
    /// CSS declarations.
    /// </summary>
    public static class MarkupUtil
    {
        /// <summary>
        /// The colour as a CSS value, e.g. rgb(65,105,225).
        /// </summary>
        public static string toCSS(System.Drawing.Color color)
        {
            return String.Format(CultureInfo.InvariantCulture, "rgb({0},{1},{2})", color.R, color.G, color.B);
        }

        /// <summary>
        /// The declarations of the system's dialog font, e.g. font-family: 'Tahoma'; font-size: 8pt;
        /// </summary>
        public static string getDefaultFont()
        {
            FontData font = FontData.GetDefaultFont();
            return getFont(font.FontName, font.Height);
        }

        /// <summary>
        /// The declarations of a font by name and height in points.
        /// </summary>
        public static string getFont(string fontName, int height)
        {
            return String.Format(CultureInfo.InvariantCulture, "font-family: '{0}'; font-size: {1}pt;", fontName, height);
        }

        /// <summary>
        /// The declarations of a font by name, height in points, style and weight; the weight is
        /// written as its number (400 normal, 700 bold).
        /// </summary>
        public static string getFont(string fontName, int height, FontStyle style, FontWeight weight)
        {
            return getFont(fontName, height) + String.Format(CultureInfo.InvariantCulture,
                " font-style: {0}; font-weight: {1};", style.ToString().ToLowerInvariant(), weight.ToOpenTypeWeight());
        }
    }
}
