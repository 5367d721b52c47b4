using System;
using System.Net;
using System.Security;
using System.Text.RegularExpressions;

namespace com.ibm.team.feeds.text
{
    /// <summary>
    /// A text of a feed (a title or a summary) held in its XML form: markup and escaped
    /// characters. It gives the text back as XML, for HTML pages, or as plain text, for labels.
    /// </summary>
    public class XMLString
    {
        private static readonly Regex Markup = new Regex("<[^>]*>", RegexOptions.Compiled);

        private readonly string xmlText;

        private XMLString(string xmlText)
        {
            this.xmlText = xmlText ?? String.Empty;
        }

        /// <summary>
        /// The text as the feed has it, in XML.
        /// </summary>
        public static XMLString createFromXMLText(string xmlText)
        {
            return new XMLString(xmlText);
        }

        /// <summary>
        /// A plain text; the characters XML reserves are escaped.
        /// </summary>
        public static XMLString createFromPlainText(string plainText)
        {
            return new XMLString(SecurityElement.Escape(plainText ?? String.Empty));
        }

        /// <summary>
        /// The text in XML, to be put into a page as it is.
        /// </summary>
        public string getXMLText()
        {
            return xmlText;
        }

        /// <summary>
        /// The text without its markup, with escaped characters turned back into characters.
        /// </summary>
        public string getPlainText()
        {
            return WebUtility.HtmlDecode(Markup.Replace(xmlText, String.Empty));
        }

        public override string ToString()
        {
            return getPlainText();
        }
    }
}
