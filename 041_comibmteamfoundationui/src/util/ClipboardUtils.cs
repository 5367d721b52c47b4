/*
 * Puts text, and optionally hyperlinks as HTML and RTF, on the WPF clipboard. CopyToClipboard
 * takes a plain-text string and a dictionary from visible link text to URI. From the dictionary it
 * builds a CF_HTML string through GetHtmlFormatString and addTagForHTML: a header with offsets,
 * then an HTML document with one anchor per entry. It builds an RTF string in GetRtfFormatString
 * by saving a FlowDocument of hyperlinks through a RichTextBox. The two public converters do the
 * same for a single text and URL pair and return the string without touching the clipboard.
 * Failures are traced through RTCTrace rather than rethrown and end in null or an empty string.
 */
namespace com.ibm.team.foundation.ui.util
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Text;
    using System.Web;
    using System.Windows;
    using Controls = System.Windows.Controls;
    using Documents = System.Windows.Documents;
    using com.ibm.team.RTC.NET.diagnostic;

    public static class ClipboardUtils
    {
        /// <summary>
        /// Replaces the clipboard contents with copyString in the Text format only. Passing true to
        /// SetDataObject keeps the data on the clipboard after the application exits. Any exception
        /// from Clear or SetDataObject, for example while another process holds the clipboard, is
        /// traced as a warning, and the clipboard may be left cleared.
        /// </summary>
        public static void CopyToClipboardAsText(string copyString)
        {
            DataObject clipboardDataObject = new DataObject();

            try
            {
                // Clear clipboard.
                Clipboard.Clear();

                // Copy string.
                clipboardDataObject.SetData(DataFormats.Text, copyString);

                // Set clipboard.
                Clipboard.SetDataObject(clipboardDataObject, true);
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, e);
            }
        }

        /// <summary>
        /// Builds one DataObject with up to three formats, so a paste target can take the richest
        /// one it supports. Text is added only for a non-empty string. HTML and RTF are built only
        /// for a non-null, non-empty dictionary, and each is skipped when its builder returns null
        /// or empty. If nothing qualifies, an empty DataObject still replaces the clipboard.
        /// </summary>
        public static void CopyToClipboard(String stringForTextFormat, Dictionary<String, Uri> htmlUrlList)
        {
            DataObject clipboardDataObject = new DataObject();

            try
            {
                // Clear clipboard.
                Clipboard.Clear();

                // Copy string.
                if (!string.IsNullOrEmpty(stringForTextFormat))
                {
                    clipboardDataObject.SetData(DataFormats.Text, stringForTextFormat);
                }

                if (htmlUrlList != null && htmlUrlList.Count > 0)
                {
                    // Copy HTML string.
                    string htmlString = GetHtmlFormatString(htmlUrlList);

                    if (!string.IsNullOrEmpty(htmlString))
                    {
                        clipboardDataObject.SetData(DataFormats.Html, htmlString);
                    }

                    // Copy RTF string.
                    string rtfString = GetRtfFormatString(htmlUrlList);

                    if (!string.IsNullOrEmpty(rtfString))
                    {
                        clipboardDataObject.SetData(DataFormats.Rtf, rtfString);
                    }
                }

                // Set clipboard.
                Clipboard.SetDataObject(clipboardDataObject, true);
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, e);
            }
        }

        /// <summary>
        /// Returns a CF_HTML string for a single link, or null when either argument is null or
        /// empty or when building throws. It follows the same steps as GetHtmlFormatString with one
        /// anchor.
        /// </summary>
        public static String StringToHtmlObjectConverter(String copyString, String copyURL)
        {
            if (String.IsNullOrEmpty(copyString) || String.IsNullOrEmpty(copyURL))
            {
                return null; // null will be passed in for tags
            }

            try
            {
                StringBuilder temp = new StringBuilder();

                temp.Append(HEADER_FOR_HTML_FORMAT);

                int startmainTag = temp.Length;

                temp.Append(PREHEADER1_FOR_HTML_FORMAT);
                temp.Append(PREHEADER2_FOR_HTML_FORMAT);

                int startHtml = temp.Length;
                temp.Append(addTagForHTML(copyString, copyURL));

                int endHtml = Encoding.UTF8.GetByteCount(temp.ToString());

                temp.Append(POSTHEADER_FOR_HTML_FORMAT);

                int endMainTag = endHtml + Encoding.UTF8.GetByteCount(POSTHEADER_FOR_HTML_FORMAT);

                // Each placeholder is eight characters and formatString pads to eight, so these
                // replacements leave every offset measured above unchanged. The 33333333 marker
                // occurs three times, so StartFragment, StartSelection and EndSelection all
                // receive startHtml.
                temp.Replace("11111111", formatString(startmainTag));
                temp.Replace("22222222", formatString(endMainTag));
                temp.Replace("33333333", formatString(startHtml));
                temp.Replace("44444444", formatString(endHtml));

                String htmlString = temp.ToString();

                return htmlString;
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, e);
            }

            return null;
        }

        /// <summary>
        /// Returns RTF for a single hyperlink whose visible text is copyString, or null on empty
        /// input or any failure. The URL becomes the link target only when it is a well-formed
        /// absolute URI; otherwise the text still sits inside a hyperlink, but with no target. The
        /// RichTextBox only hosts the document for TextRange.Save and is never shown.
        /// </summary>
        public static String StringToRtfObjectConverter(String copyString, String copyURL)
        {
            if (String.IsNullOrEmpty(copyString) || String.IsNullOrEmpty(copyURL))
            {
                return null; // null will be passed in for tags
            }

            // Note: RichTextBox must be constructed in single thread apartment.
            try
            {
                // Create a hyperlink.
                Controls.RichTextBox richTextBox = new Controls.RichTextBox();

                Documents.FlowDocument document = new Documents.FlowDocument();
                Documents.Paragraph paragraph = new Documents.Paragraph();

                Documents.Hyperlink hyperlink = new Documents.Hyperlink(new Documents.Run(copyString));

                if (Uri.IsWellFormedUriString(copyURL, UriKind.Absolute))
                {
                    hyperlink.NavigateUri = new Uri(copyURL);
                }

                paragraph.Inlines.Add(hyperlink);

                document.Blocks.Add(paragraph);

                richTextBox.Document = document;

                // Convert the content in RichTextBox to rtf format.
                using (MemoryStream stream = new MemoryStream())
                {
                    Documents.TextRange range = new Documents.TextRange(richTextBox.Document.ContentStart,
                        richTextBox.Document.ContentEnd);
                    range.Save(stream, DataFormats.Rtf);

                    // Move the reading point to the beginning of the same.
                    stream.Seek(0, SeekOrigin.Begin);

                    // Reads the whole saved RTF back as one string; without the rewind above, the
                    // reader would start at the end and return nothing.
                    using (StreamReader reader = new StreamReader(stream))
                    {
                        return reader.ReadToEnd();
                    }
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, e);
            }

            return null;
        }


        /// <summary>
        /// The text and URL are HTML-escaped before they are placed in the markup.
        /// </summary>
        private static String addTagForHTML(String copyString, String copyURL)
        {
            // Returns null for empty input; StringBuilder.Append ignores null, so a caller's
            // markup then simply lacks that anchor.
            if (String.IsNullOrEmpty(copyString) || String.IsNullOrEmpty(copyURL))
            {
                return null; // null will be passed in for tags
            }

            StringBuilder temp = new StringBuilder();

            // For text a<b and URL x this produces <a href="x"  class="link"> a&lt;b</a><br>, so
            // each link ends with a line break.
            temp.Append("<a ");
            temp.Append("href=\"");
            temp.Append(HttpUtility.HtmlAttributeEncode(copyURL));
            temp.Append("\"  ");
            temp.Append("class=\"link\"> ");
            temp.Append(HttpUtility.HtmlEncode(copyString));
            temp.Append("</a>");
            temp.Append("<br>");

            return temp.ToString();
        }

        /// <summary>
        /// Right-aligns x in a field of eight characters; 97 becomes six spaces followed by 97.
        /// That fills exactly the width of an eight-character placeholder, provided the value has
        /// at most eight digits.
        /// </summary>
        private static string formatString(int x)
        {
            return String.Format("{0,8}", x);
        }

        /// <summary>
        /// CF_HTML description header. The eight-character digit runs are placeholders that the
        /// builders overwrite with offsets, and its length, placeholders included, is what
        /// startmainTag records.
        /// </summary>
        private static String HEADER_FOR_HTML_FORMAT = "Format:HTML Format \r\nVersion:1.0\r\nStartHTML:11111111\r\nEndHTML:22222222\r\nStartFragment:33333333\r\nEndFragment:44444444\r\nStartSelection:33333333\r\nEndSelection:33333333\r\n";
        private static String PREHEADER1_FOR_HTML_FORMAT = "<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.0 Transitional//EN\"> <HTML><HEAD><TITLE>";
        private static String PREHEADER2_FOR_HTML_FORMAT = "</TITLE></HEAD><BODY><!--StartFragment-->";
        private static String POSTHEADER_FOR_HTML_FORMAT = "<!--EndFragment--></BODY></HTML>";

        /// <summary>
        /// Builds the CF_HTML string for every dictionary entry: the header, the document prologue,
        /// one anchor per key in the dictionary's enumeration order, and then the closing tags.
        /// Returns null for an empty dictionary and an empty string when building throws, and
        /// CopyToClipboard drops the format in both cases.
        /// </summary>
        private static String GetHtmlFormatString(Dictionary<String, Uri> htmlUrlList)
        {
            if (htmlUrlList.Count == 0)
            {
                return null; // null will be passed in for tags
            }

            try
            {
                Dictionary<String, Uri>.KeyCollection urlListKeys = htmlUrlList.Keys;
                StringBuilder temp = new StringBuilder();

                temp.Append(HEADER_FOR_HTML_FORMAT);

                // Offset where the HTML document starts, just past the header.
                int startmainTag = temp.Length;

                temp.Append(PREHEADER1_FOR_HTML_FORMAT);
                temp.Append(PREHEADER2_FOR_HTML_FORMAT);

                // Offset of the first anchor, just past the StartFragment comment.
                int startHtml = temp.Length;

                foreach (String htmlText in urlListKeys)
                {
                    if (htmlUrlList.ContainsKey(htmlText))
                    {
                        temp.Append(addTagForHTML(htmlText, htmlUrlList[htmlText].ToString()));
                    }
                }

                // The fragment end is the UTF-8 byte count of everything written so far, so
                // non-ASCII link text counts by its encoded size.
                int endHtml = Encoding.UTF8.GetByteCount(temp.ToString());

                temp.Append(POSTHEADER_FOR_HTML_FORMAT);

                // The fragment end plus the byte length of the closing tags, which is the length
                // of the whole result.
                int endMainTag = endHtml + Encoding.UTF8.GetByteCount(POSTHEADER_FOR_HTML_FORMAT);

                // Same eight-for-eight replacement as in StringToHtmlObjectConverter, so offsets
                // taken before it stay valid.
                temp.Replace("11111111", formatString(startmainTag));
                temp.Replace("22222222", formatString(endMainTag));
                temp.Replace("33333333", formatString(startHtml));
                temp.Replace("44444444", formatString(endHtml));

                String htmlString = temp.ToString();

                return htmlString;
            }
            catch (Exception error)
            {
                RTCTrace.Msg(TraceLevel.Error, "Error copying in HTML Format to clipboard"
                    + error.Message);
            }

            return string.Empty;
        }

        /// <summary>
        /// Builds RTF for one paragraph holding a hyperlink per key, in enumeration order, each
        /// targeting its dictionary URI. It returns null for an empty dictionary and an empty
        /// string after an exception, matching GetHtmlFormatString, so the caller's IsNullOrEmpty
        /// check drops the format.
        /// </summary>
        private static string GetRtfFormatString(Dictionary<String, Uri> htmlUrlList)
        {
            if (htmlUrlList.Count == 0)
            {
                return null; // null will be passed in for tags
            }

            // Note: RichTextBox must be constructed in single thread apartment.
            try
            {
                Dictionary<String, Uri>.KeyCollection urlListKeys = htmlUrlList.Keys;

                /* grab list to iterate over*/
                List<String> list = new List<String>();
                // Copying the keys into a list gives index access, which the separator check below
                // relies on.
                list.AddRange(urlListKeys);                

                // Create a hyperlink.
                Controls.RichTextBox richTextBox = new Controls.RichTextBox();

                Documents.FlowDocument document = new Documents.FlowDocument();
                Documents.Paragraph paragraph = new Documents.Paragraph();
                
                for(int i = 0; i < list.Count; i++)
                {
                    //This is all to make lists ([item1, item2, item3]) work in rtf/html format
                    String htmlText = list[i];
                    if (htmlUrlList.ContainsKey(htmlText))
                    {
                        Documents.Hyperlink hyperlink
                            = new Documents.Hyperlink(new Documents.Run(htmlText)) { NavigateUri = htmlUrlList[htmlText] };
                        paragraph.Inlines.Add(hyperlink);
                        // Adds one space between links but none after the last, so keys A, B and C
                        // give A B C.
                        if (i < urlListKeys.Count - 1)
                        {
                            paragraph.Inlines.Add(new Documents.Run(" "));
                        }
                    }
                }     

                document.Blocks.Add(paragraph);

                richTextBox.Document = document;

                // Convert the content in RichTextBox to rtf format.
                using (MemoryStream stream = new MemoryStream())
                {
                    // The range runs from the first block to the last, which here is the single
                    // paragraph built above.
                    Documents.TextRange range = new Documents.TextRange(richTextBox.Document.Blocks.FirstBlock.ContentStart,
                        richTextBox.Document.Blocks.LastBlock.ContentEnd);  
                    range.Save(stream, DataFormats.Rtf);

                    // Move the reading point to the beginning of the same.
                    stream.Seek(0, SeekOrigin.Begin);

                    using (StreamReader reader = new StreamReader(stream))
                    {
                        String rtfString = reader.ReadToEnd();
                        return rtfString;
                    }
                }
            }
            catch (Exception error)
            {
                RTCTrace.Msg(TraceLevel.Error, "Error copying in RTF Format to clipboard"
                    + error.Message);
            }

            return string.Empty;
        }
    }
}
