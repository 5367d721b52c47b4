/*
 * Turns markup into plain text: each <br/> becomes a newline, then every remaining tag is deleted,
 * even one spanning lines, so <br> or <br /> vanish without a newline.
 */
namespace com.ibm.team.foundation.ui.util
{
    using System;
    using System.Text.RegularExpressions;

    public class HtmlToStringConverter
    {
        public static string Convert(string text)
        {
            text = text.Replace("<br/>", "\n");
            return Regex.Replace(text, "<(.|\\n)*?>", string.Empty);
        }
    }
}
