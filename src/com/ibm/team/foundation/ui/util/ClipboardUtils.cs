/*
 * Puts links and text on the clipboard. CopyToClipboard takes a map from link text to Uri and
 * stores up to three formats in one DataObject: plain text, HTML and RTF. The HTML comes from
 * addTagForHTML and is wrapped by WrapInHtmlClipboardFormat. The RTF comes from a WPF FlowDocument
 * of Hyperlinks that SaveAsRtf serialises. The two public converters build the same HTML or RTF
 * for a single link and return the string instead of copying it. Every public method catches
 * exceptions and traces them instead of throwing, and the converters then return null.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.foundation.ui.util
{
    public static class ClipboardUtils
    {
        /// <summary>
        /// Header of the Windows HTML clipboard format. Each {n:D10} pads an offset to ten digits,
        /// so the filled header has the same length whatever the numbers are. That lets
        /// WrapInHtmlClipboardFormat work out the offsets before it formats them.
        /// </summary>
        private const string HTML_HEADER = "Version:1.0\r\nStartHTML:{0:D10}\r\nEndHTML:{1:D10}\r\nStartFragment:{2:D10}\r\nEndFragment:{3:D10}\r\nStartSelection:{4:D10}\r\nEndSelection:{5:D10}\r\n";
        /// <summary>
        /// These markers are searched for in the body to find the fragment offsets, and they are
        /// also written out by PREHEADER2_FOR_HTML_FORMAT and POSTHEADER_FOR_HTML_FORMAT.
        /// </summary>
        private const string HTML_START_FRAGMENT_COMMENT = "<!--StartFragment-->";
        private const string HTML_END_FRAGMENT_COMMENT = "<!--EndFragment-->";
        /// <summary>
        /// TEXT_TO_REPLACE and REGXSTRING give the width of a formatted offset and of its
        /// placeholder. Their difference times NO_OF_REPLACEMENTTEXT_OCCURRENCES, one per
        /// placeholder in HTML_HEADER, is how much longer the filled header is than the template.
        /// </summary>
        private const string TEXT_TO_REPLACE = "0000000000";
        private const string REGXSTRING = "{0:D10}";
        private const int NO_OF_REPLACEMENTTEXT_OCCURRENCES = 6;

        /// <summary>
        /// The body is this prefix, the fragment and the suffix, in that order. The prefix ends
        /// with the start marker and the suffix begins with the end marker, so the fragment lies
        /// exactly between them.
        /// </summary>
        private static string PREHEADER1_FOR_HTML_FORMAT = "<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.0 Transitional//EN\"> <HTML><HEAD><TITLE>";
        private static string PREHEADER2_FOR_HTML_FORMAT = "</TITLE></HEAD><BODY><!--StartFragment-->";
        private static string POSTHEADER_FOR_HTML_FORMAT = "<!--EndFragment--></BODY></HTML>";

        /// <summary>
        /// Copies a URL as string data after HttpUtility.UrlPathEncode has escaped it, so a space
        /// becomes %20. Null or empty input leaves the clipboard untouched.
        /// </summary>
        public static void CopyUrlToClipboard(string copyString)
        {
            try
            {
                if (!string.IsNullOrEmpty(copyString))
                {
                    Clipboard.Clear();
                    // Passing true asks the clipboard to keep the data after this application
                    // exits.
                    Clipboard.SetDataObject(HttpUtility.UrlPathEncode(copyString), true);
                }
            }
            catch (Exception exception)
            {
                // Clipboard access can fail, for example while another process holds the clipboard
                // open. The failure is only traced.
                RTCTrace.Msg(TraceLevel.Warning, (object)exception);
            }
        }

        /// <summary>
        /// Unlike CopyToClipboard, this sets the text without an emptiness check and offers only
        /// the Text format.
        /// </summary>
        public static void CopyToClipboardAsText(string copyString)
        {
            DataObject dataObject = new DataObject();
            try
            {
                Clipboard.Clear();
                dataObject.SetData(DataFormats.Text, copyString);
                Clipboard.SetDataObject(dataObject, true);
            }
            catch (Exception exception)
            {
                RTCTrace.Msg(TraceLevel.Warning, (object)exception);
            }
        }

        /// <summary>
        /// Keys of htmlUrlList are link texts and values are their targets. The Text format comes
        /// from stringForTextFormat alone, so a plain-text paste sees that string and not the
        /// links. Each format is added only when its string is non-empty. If none are, an empty
        /// DataObject still replaces the cleared clipboard.
        /// </summary>
        public static void CopyToClipboard(string stringForTextFormat, Dictionary<string, Uri> htmlUrlList)
        {
            DataObject dataObject = new DataObject();
            try
            {
                Clipboard.Clear();

                if (!string.IsNullOrEmpty(stringForTextFormat))
                {
                    dataObject.SetData(DataFormats.Text, stringForTextFormat);
                }

                if (htmlUrlList != null && htmlUrlList.Count > 0)
                {
                    // On failure GetHtmlFormatString returns string.Empty, which this check treats
                    // like null. A failed format is therefore left out while the others are still
                    // copied.
                    string htmlText = GetHtmlFormatString(htmlUrlList);
                    if (!string.IsNullOrEmpty(htmlText))
                    {
                        dataObject.SetData(DataFormats.Html, htmlText);
                    }

                    string rtfText = GetRtfFormatString(htmlUrlList);
                    if (!string.IsNullOrEmpty(rtfText))
                    {
                        dataObject.SetData(DataFormats.Rtf, rtfText);
                    }
                }

                Clipboard.SetDataObject(dataObject, true);
            }
            catch (Exception exception)
            {
                RTCTrace.Msg(TraceLevel.Warning, (object)exception);
            }
        }

        /// <summary>
        /// Returns the complete clipboard HTML, header plus document, for one link. It returns null
        /// when either argument is null or empty, or when building the string throws.
        /// </summary>
        public static string StringToHtmlObjectConverter(string copyString, string copyURL)
        {
            if (string.IsNullOrEmpty(copyString) || string.IsNullOrEmpty(copyURL))
            {
                return null;
            }

            try
            {
                return WrapInHtmlClipboardFormat(addTagForHTML(copyString, copyURL));
            }
            catch (Exception exception)
            {
                RTCTrace.Msg(TraceLevel.Warning, (object)exception);
            }
            return null;
        }

        /// <summary>
        /// Builds a one-paragraph FlowDocument holding a single Hyperlink and returns it as RTF.
        /// Creating the WPF objects needs an STA thread. Any exception, including the one raised
        /// off an STA thread, yields null.
        /// </summary>
        public static string StringToRtfObjectConverter(string copyString, string copyURL)
        {
            if (string.IsNullOrEmpty(copyString) || string.IsNullOrEmpty(copyURL))
            {
                return null;
            }

            try
            {
                RichTextBox richTextBox = new RichTextBox();
                FlowDocument document = new FlowDocument();
                Paragraph paragraph = new Paragraph();
                Hyperlink link = new Hyperlink(new Run(copyString));

                // A relative or malformed URL is not turned into a Uri. The RTF then still
                // contains the text but the link has no target, rather than the Uri constructor
                // throwing.
                if (Uri.IsWellFormedUriString(copyURL, UriKind.Absolute))
                {
                    link.NavigateUri = new Uri(copyURL);
                }

                paragraph.Inlines.Add(link);
                document.Blocks.Add(paragraph);
                richTextBox.Document = document;

                return SaveAsRtf(new TextRange(richTextBox.Document.ContentStart, richTextBox.Document.ContentEnd));
            }
            catch (Exception exception)
            {
                RTCTrace.Msg(TraceLevel.Warning, (object)exception);
            }
            return null;
        }

        /// <summary>
        /// The URL and the text are HTML-escaped before they are placed in the markup.
        /// </summary>
        private static string addTagForHTML(string copyString, string copyURL)
        {
            // Null is returned for empty input. StringBuilder.Append ignores null, so
            // GetHtmlFormatString simply drops an entry with an empty key.
            if (string.IsNullOrEmpty(copyString) || string.IsNullOrEmpty(copyURL))
            {
                return null;
            }

            StringBuilder tag = new StringBuilder();
            tag.Append("<a ");
            tag.Append("href=\"");
            tag.Append(HttpUtility.HtmlAttributeEncode(copyURL));
            tag.Append("\"  class=\"link\">");
            tag.Append(HttpUtility.HtmlEncode(copyString));
            tag.Append("</a>");
            return tag.ToString();
        }

        /// <summary>
        /// Concatenates one anchor per entry, in the dictionary's enumeration order and with no
        /// separator, then wraps the result as clipboard HTML. A null Uri value throws inside the
        /// loop, and the whole HTML format then becomes string.Empty.
        /// </summary>
        private static string GetHtmlFormatString(Dictionary<string, Uri> htmlUrlList)
        {
            if (htmlUrlList.Count == 0)
            {
                return null;
            }

            try
            {
                StringBuilder fragment = new StringBuilder();
                foreach (string key in htmlUrlList.Keys)
                {
                    if (htmlUrlList.ContainsKey(key))
                    {
                        // Uri.ToString gives the unescaped canonical form, which addTagForHTML
                        // then attribute-encodes.
                        fragment.Append(addTagForHTML(key, htmlUrlList[key].ToString()));
                    }
                }

                return WrapInHtmlClipboardFormat(fragment.ToString());
            }
            catch (Exception exception)
            {
                RTCTrace.Msg(TraceLevel.Error, "Error copying in HTML Format to clipboard" + exception.Message);
            }
            return string.Empty;
        }

        /// <summary>
        /// Uses the same entries as the HTML format, but as WPF Hyperlinks in one paragraph
        /// separated by single spaces. The keys are copied to a list so the loop can tell when it
        /// is at the last one.
        /// </summary>
        private static string GetRtfFormatString(Dictionary<string, Uri> htmlUrlList)
        {
            if (htmlUrlList.Count == 0)
            {
                return null;
            }

            try
            {
                Dictionary<string, Uri>.KeyCollection keys = htmlUrlList.Keys;
                RichTextBox richTextBox = new RichTextBox();
                FlowDocument document = new FlowDocument();
                Paragraph paragraph = new Paragraph();
                List<string> keyList = new List<string>(keys);

                for (int index = 0; index < keyList.Count; index++)
                {
                    string key = keyList[index];
                    if (htmlUrlList.ContainsKey(key))
                    {
                        Hyperlink link = new Hyperlink(new Run(key)) { NavigateUri = htmlUrlList[key] };
                        paragraph.Inlines.Add(link);

                        // Spaces go only between links. With three keys, spaces follow indices 0
                        // and 1 but not 2.
                        if (index < keys.Count - 1)
                        {
                            paragraph.Inlines.Add(new Run(" "));
                        }
                    }
                }

                document.Blocks.Add(paragraph);
                richTextBox.Document = document;

                // The range runs from the first to the last block of the document. With the single
                // paragraph added above, both are that paragraph.
                return SaveAsRtf(new TextRange(richTextBox.Document.Blocks.FirstBlock.ContentStart, richTextBox.Document.Blocks.LastBlock.ContentEnd));
            }
            catch (Exception exception)
            {
                RTCTrace.Msg(TraceLevel.Error, "Error copying in RTF Format to clipboard" + exception.Message);
            }
            return string.Empty;
        }

        /// <summary>
        /// Prefixes the body with the HTML clipboard header. Its offsets are counted from the start
        /// of the whole string and mark where the document starts and ends and where the fragment
        /// between the markers lies. The selection offsets repeat the fragment offsets.
        /// </summary>
        private static string WrapInHtmlClipboardFormat(string fragment)
        {
            // Each of the six placeholders is 7 characters and is filled with 10 digits, adding 3
            // each. So the 139-character template becomes a 157-character header, and the body
            // starts at that offset.
            int headerLength = HTML_HEADER.Length + NO_OF_REPLACEMENTTEXT_OCCURRENCES * (TEXT_TO_REPLACE.Length - REGXSTRING.Length);

            StringBuilder body = new StringBuilder();
            body.Append(PREHEADER1_FOR_HTML_FORMAT);
            body.Append(PREHEADER2_FOR_HTML_FORMAT);
            body.Append(fragment);
            body.Append(POSTHEADER_FOR_HTML_FORMAT);
            string bodyText = body.ToString();

            // The header is ASCII; body offsets are counted as UTF-8 bytes, as the clipboard
            // format expects.
            int endHtml = headerLength + Encoding.UTF8.GetByteCount(bodyText);

            int startFragment = bodyText.IndexOf(HTML_START_FRAGMENT_COMMENT, 0);
            // StartFragment points just past the start marker. It is the header length plus the
            // UTF-8 size of everything before the marker plus the marker's own 20 characters.
            // Without the marker, the fragment would start where the body starts.
            startFragment = startFragment >= 0 ? headerLength + Encoding.UTF8.GetByteCount(bodyText.Substring(0, startFragment)) + HTML_START_FRAGMENT_COMMENT.Length : headerLength;

            int endFragment = bodyText.IndexOf(HTML_END_FRAGMENT_COMMENT, 0);
            // EndFragment points at the first character of the end marker, so the marker stays
            // outside the fragment. The first match is the suffix's marker, because addTagForHTML
            // escapes every '<' in the link text and URL.
            endFragment = endFragment >= 0 ? headerLength + Encoding.UTF8.GetByteCount(bodyText.Substring(0, endFragment)) : endHtml;

            StringBuilder result = new StringBuilder();
            // With every offset under ten digits, the formatted header is exactly headerLength
            // characters long, so the offsets computed above stay correct.
            result.AppendFormat(HTML_HEADER, headerLength, endHtml, startFragment, endFragment, startFragment, endFragment);
            result.Append(bodyText);
            return result.ToString();
        }

        /// <summary>
        /// Saves the range as RTF into memory and rewinds the stream so the reader starts at the
        /// first byte. It then returns the whole stream as a string, and both the stream and the
        /// reader are disposed before returning.
        /// </summary>
        private static string SaveAsRtf(TextRange range)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                range.Save(stream, DataFormats.Rtf);
                stream.Seek(0L, SeekOrigin.Begin);

                using (StreamReader reader = new StreamReader(stream))
                {
                    return reader.ReadToEnd();
                }
            }
        }
    }
}
