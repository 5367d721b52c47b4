/*
 * Turns HTML into plain text. Each <br/> becomes a newline first, then every tag is removed,
 * including one that spans lines.
 */
using System.Text.RegularExpressions;

namespace com.ibm.team.foundation.ui.util
{
    public class HtmlToStringConverter
    {
        public static string Convert(string text)
        {
            text = text.Replace("<br/>", "\n");
            return Regex.Replace(text, @"<(.|\n)*?>", string.Empty);
        }
    }
}
