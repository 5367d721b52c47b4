using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Web;

namespace com.ibm.team.workitem.ui.utils.flowdocumentutils
{
    /// <summary>
    /// Reads the links out of the HTML of rich-text work item content.
    /// </summary>
    class HtmlParser
    {
        private static readonly Regex AnchorHref = new Regex(
            "<a\\s[^>]*?\\bhref\\s*=\\s*(?:\"(?<url>[^\"]*)\"|'(?<url>[^']*)'|(?<url>[^\\s>]+))",
            RegexOptions.IgnoreCase);

        /// <summary>
        /// The addresses of the anchors (a href) of the HTML, in order and each once, with
        /// entities decoded; empty addresses are left out.
        /// </summary>
        public static List<string> ParseHtmlAndGetLinks(string html)
        {
            List<string> links = new List<string>();
            if (string.IsNullOrEmpty(html))
            {
                return links;
            }
            foreach (Match match in AnchorHref.Matches(html))
            {
                string url = HttpUtility.HtmlDecode(match.Groups["url"].Value).Trim();
                if (url.Length > 0 && !links.Contains(url))
                {
                    links.Add(url);
                }
            }
            return links;
        }
    }
}
