using System;
using System.Text;
using System.Web;
using System.Xml;

namespace com.ibm.team.workitem.ui.utils.flowdocumentutils
{
    /// <summary>
    /// Turns the XAML of a FlowDocument (as XamlWriter saves the document of a rich text box) into
    /// the HTML that rich-text work item content holds: paragraphs are separated and line breaks
    /// written by br, lists become ul or ol with li, tables table, tr and td, bold, italic,
    /// underline and strikethrough become b, i, u and s, a coloured foreground a span with that
    /// colour, and hyperlinks anchors. Elements of no text (such as embedded UI) are left out.
    /// </summary>
    public class HtmlFromXamlConverter
    {
        private const string LineBreakTag = "<br/>";

        /// <summary>
        /// The HTML of the FlowDocument the XAML holds; empty for null or empty XAML.
        /// </summary>
        public static string ConvertXamlToHtml(string xamlString)
        {
            StringBuilder html = new StringBuilder();
            if (!string.IsNullOrEmpty(xamlString))
            {
                XmlDocument document = new XmlDocument();
                document.XmlResolver = null;
                document.LoadXml(xamlString);
                WriteBlocks(document.DocumentElement, html);
            }
            return html.ToString();
        }

        /// <summary>
        /// Writes the blocks of the element; the blocks of a run of paragraphs are separated by a
        /// line break.
        /// </summary>
        private static void WriteBlocks(XmlElement parent, StringBuilder html)
        {
            bool afterParagraph = false;
            foreach (XmlNode node in parent.ChildNodes)
            {
                XmlElement block = node as XmlElement;
                if (block == null)
                {
                    continue;
                }
                switch (block.LocalName)
                {
                    case FlowDocumentUtil.FlowDocumentParagraph:
                        if (afterParagraph)
                        {
                            html.Append(LineBreakTag);
                        }
                        WriteFormatted(block, html, false);
                        afterParagraph = true;
                        break;
                    case FlowDocumentUtil.FlowDocumentList:
                        string tag = block.GetAttribute(FlowDocumentUtil.FlowDocumentListMarkerStyle) == FlowDocumentUtil.FlowDocumentListMarkerStyleDecimal
                            ? HtmlTags.ol : HtmlTags.ul;
                        html.Append('<').Append(tag).Append('>');
                        WriteChildren(block, FlowDocumentUtil.FlowDocumentListItem, HtmlTags.li, html);
                        html.Append("</").Append(tag).Append('>');
                        afterParagraph = false;
                        break;
                    case FlowDocumentUtil.FlowDocumentTable:
                        html.Append("<table>");
                        foreach (XmlNode rowGroup in block.ChildNodes)
                        {
                            if (rowGroup is XmlElement && rowGroup.LocalName == FlowDocumentUtil.FlowDocumentTableRowGroup)
                            {
                                foreach (XmlNode row in rowGroup.ChildNodes)
                                {
                                    if (row is XmlElement && row.LocalName == FlowDocumentUtil.FlowDocumentTableRow)
                                    {
                                        html.Append("<tr>");
                                        WriteChildren((XmlElement)row, FlowDocumentUtil.FlowDocumentTableCell, HtmlTags.td, html);
                                        html.Append("</tr>");
                                    }
                                }
                            }
                        }
                        html.Append("</table>");
                        afterParagraph = false;
                        break;
                    case FlowDocumentUtil.SectionDocument:
                        if (afterParagraph)
                        {
                            html.Append(LineBreakTag);
                        }
                        WriteBlocks(block, html);
                        afterParagraph = true;
                        break;
                }
            }
        }

        private static void WriteChildren(XmlElement parent, string childName, string tag, StringBuilder html)
        {
            foreach (XmlNode child in parent.ChildNodes)
            {
                if (child is XmlElement && child.LocalName == childName)
                {
                    html.Append('<').Append(tag).Append('>');
                    WriteBlocks((XmlElement)child, html);
                    html.Append("</").Append(tag).Append('>');
                }
            }
        }

        /// <summary>
        /// Writes the inline content of the element inside the tags its formatting asks for.
        /// </summary>
        private static void WriteFormatted(XmlElement element, StringBuilder html, bool isInline)
        {
            StringBuilder close = new StringBuilder();
            string name = element.LocalName;
            string weight = element.GetAttribute(FlowDocumentUtil.FlowDocumentFontWeight);
            string decorations = element.GetAttribute(FlowDocumentUtil.FlowDocumentTextDecorations);
            string foreground = ToHtmlColor(element.GetAttribute(FlowDocumentUtil.FlowDocumentForeground));
            if (name == FlowDocumentUtil.HyperlinkDocument && element.HasAttribute(FlowDocumentUtil.HyperLinkNavigateUri))
            {
                Open(html, close, "a href=\"" + HttpUtility.HtmlAttributeEncode(element.GetAttribute(FlowDocumentUtil.HyperLinkNavigateUri)) + "\"", "a");
            }
            if (name == "Bold" || (weight.Length > 0 && weight != "Normal" && weight != "Regular" && !weight.EndsWith("Light") && weight != "Thin"))
            {
                Open(html, close, HtmlTags.b, HtmlTags.b);
            }
            if (name == "Italic" || element.GetAttribute(FlowDocumentUtil.FlowDocumentFontStyle) == "Italic"
                || element.GetAttribute(FlowDocumentUtil.FlowDocumentFontStyle) == "Oblique")
            {
                Open(html, close, HtmlTags.i, HtmlTags.i);
            }
            if (name == "Underline" || decorations.Contains(FlowDocumentUtil.FlowDocumentUnderlineTextDecoration))
            {
                Open(html, close, HtmlTags.u, HtmlTags.u);
            }
            if (decorations.Contains(FlowDocumentUtil.FlowDocumentStrikethroughTextDecoration))
            {
                Open(html, close, HtmlTags.s, HtmlTags.s);
            }
            if (isInline && foreground != null)
            {
                Open(html, close, "span style=\"color:" + foreground + "\"", "span");
            }
            if (name == FlowDocumentUtil.RunDocument)
            {
                string text = element.HasAttribute("Text") ? element.GetAttribute("Text") : element.InnerText;
                html.Append(HttpUtility.HtmlEncode(text).Replace("\r\n", LineBreakTag).Replace("\n", LineBreakTag));
            }
            else
            {
                foreach (XmlNode child in element.ChildNodes)
                {
                    if (child is XmlElement && child.LocalName == FlowDocumentUtil.FlowDocumentLineBreak)
                    {
                        html.Append(LineBreakTag);
                    }
                    else if (child is XmlElement && !child.LocalName.Contains("."))
                    {
                        WriteFormatted((XmlElement)child, html, true);
                    }
                    else if (child is XmlText || child is XmlWhitespace || child is XmlSignificantWhitespace)
                    {
                        html.Append(HttpUtility.HtmlEncode(child.Value));
                    }
                }
            }
            html.Append(close.ToString());
        }

        private static void Open(StringBuilder html, StringBuilder close, string openTag, string tag)
        {
            html.Append('<').Append(openTag).Append('>');
            close.Insert(0, "</" + tag + ">");
        }

        /// <summary>
        /// The HTML colour of a XAML brush value: #RRGGBB of a colour in hex, the name of a named
        /// colour; null for none and for black, the text's own colour.
        /// </summary>
        private static string ToHtmlColor(string brush)
        {
            if (string.IsNullOrEmpty(brush) || brush == FlowDocumentUtil.FlowDocumentBrushesBlack
                || string.Equals(brush, "#FF000000", StringComparison.OrdinalIgnoreCase) || brush.StartsWith("{"))
            {
                return null;
            }
            if (brush.StartsWith("#") && brush.Length == 9)
            {
                return "#" + brush.Substring(3);
            }
            return brush;
        }
    }
}
