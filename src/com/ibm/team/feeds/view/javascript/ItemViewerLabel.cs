/*
 * Holds the display values of one feed entry for a viewer: text, link, date, two images with
 * tooltips, colour, font settings and a CSS map. The constructor stores the caller's CSS
 * dictionary and copies name and height from the default font, while font weight and the two image
 * names are computed on each read from IsRead and the image URIs. Setters store values as given
 * without checks.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using com.ibm.team.feeds.resources;
using com.ibm.team.foundation.ui;
using Color = System.Drawing.Color;

namespace com.ibm.team.feeds.view.javascript
{
    /// <summary>
    /// Display data for one feed entry; font defaults are taken from FontData when it is built.
    /// </summary>
    public class ItemViewerLabel
    {
        private String fTitle;
        private String fDescription;
        private String fLink;
        private Uri fImage;
        private Uri fSecondaryImage;
        private DateTime fDate;
        private bool isRead;
        /// <summary>
        /// Kept as the caller's own dictionary, not a copy, and exposed through CSS with no setter,
        /// so edits the caller makes to it show through here.
        /// </summary>
        private Dictionary<String, String> fCSS;
        private FontStyle fFontStyle;
        private String fFontName;
        private int fFontHeight;
        /// <summary>
        /// Tooltips start empty rather than null.
        /// </summary>
        private String fImageTooltip = String.Empty;
        private String fSecondaryImageTooltip = String.Empty;
        private System.Drawing.Color fColor = Color.Black;
        /// <summary>
        /// Fields not set here keep their initialisers or type defaults, so a new label has null
        /// text, a DateTime.MinValue date and IsRead false, which makes it bold.
        /// </summary>
        public ItemViewerLabel(Dictionary<String, String> css)
        {
            fCSS = css;
            initDefaults();
        }

        /// <summary>
        /// Reads the default font once; a label built earlier keeps the name and height it copied
        /// at that time.
        /// </summary>
        private void initDefaults()
        {
            FontData fontData = FontData.GetDefaultFont();
            fFontName = fontData.FontName;
            fFontHeight = fontData.Height;
            // Style is always Normal here and is not taken from fontData.
            fFontStyle = FontStyles.Normal;
        }

        public DateTime Date
        {
            get { return fDate; }
            set { fDate = value; }
        }

        public String Description
        {
            get { return fDescription; }
            set { fDescription = value; }
        }

        public Uri Image
        {
            get { return fImage; }
            set { fImage = value; }
        }

        public String Title
        {
            get { return fTitle; }
            set { fTitle = value; }
        }

        public String Link
        {
            get { return fLink; }
            set { fLink = value; }
        }

        public Dictionary<String, String> CSS
        {
            get { return fCSS; }
        }

        /// <summary>
        /// Besides the read state, this flag alone decides FontWeight.
        /// </summary>
        public bool IsRead
        {
            get { return isRead; }
            set { isRead = value; }
        }

        public String ImageToolTip
        {
            get { return fImageTooltip; }
            set { fImageTooltip = value; }
        }

        public Color Color
        {
            get { return fColor; }
            set { fColor = value; }
        }
        
        public FontStyle FontStyle
        {
            get { return fFontStyle; }
            set { fFontStyle = value; }
        }

        public FontWeight FontWeight
        {
            // Unread entries are shown bold; there is no setter, so the weight follows IsRead
            // only.
            get { return isRead ? FontWeights.Normal : FontWeights.Bold; }
        }

        public String FontName
        {
            get { return fFontName; }
            set { fFontName = value; }
        }

        public int FontHeight
        {
            get { return fFontHeight; }
            set { fFontHeight = value; }
        }

        public Uri SecondaryImage
        {
            get { return fSecondaryImage; }
            set { fSecondaryImage = value; }
        }

        public String SecondaryImageTooltip
        {
            get { return fSecondaryImageTooltip; }
            set { fSecondaryImageTooltip = value; }
        }

        public String ImageName
        {
            get
            {
                // Removes every slash from the local path, so a path made of segments a, b and
                // c.png becomes abc.png.
                if (Image != null)
                    return Image.LocalPath.Replace("/", "");

                // No image gives an empty name, never null.
                return String.Empty;
            }
        }

        /// <summary>
        /// Same slash removal as ImageName, applied to the secondary image, with an empty name when
        /// it is null.
        /// </summary>
        public String SecondaryImageName
        {
            get
            {
                if (SecondaryImage != null)
                    return SecondaryImage.LocalPath.Replace("/", "");

                return String.Empty;
            }
        }
    }
}
