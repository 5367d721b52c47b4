using System;
using System.Drawing;

namespace com.ibm.team.foundation.ui
{
    /// <summary>
    /// A font by name and height in points, as the HTML views of the client write it into their
    /// style sheets.
    /// </summary>
    public class FontData
    {
        private const string FallbackFontName = "Tahoma";
        private const int FallbackHeight = 8;

        public FontData(string fontName, int height)
        {
            FontName = fontName;
            Height = height;
        }

        public string FontName { get; private set; }

        /// <summary>
        /// The height in points.
        /// </summary>
        public int Height { get; private set; }

        /// <summary>
        /// The font the system uses for the text of dialogs; Tahoma 8 where the system names none.
        /// </summary>
        public static FontData GetDefaultFont()
        {
            Font font = SystemFonts.MessageBoxFont;
            if (font == null)
            {
                return new FontData(FallbackFontName, FallbackHeight);
            }
            return new FontData(font.Name, (int)Math.Round(font.SizeInPoints));
        }
    }
}
