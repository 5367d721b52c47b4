using System;
using System.Globalization;
using com.ibm.team.foundation.ui;

namespace com.ibm.team.feeds
{
    /// <summary>
    /// The style sheet put before the HTML summaries of news items, so that they are written in the
    /// default font of the client.
    /// </summary>
    public class HtmlStyleProvider
    {
        public static String GetHtmlStyle()
        {
            FontData font = FontData.GetDefaultFont();
            return String.Format(CultureInfo.InvariantCulture,
                "<style type=\"text/css\">body, p, div, td {{ font-family: '{0}'; font-size: {1}pt; }}</style>",
                font.FontName, font.Height);
        }
    }
}
