/*
 * Builds the FlowDocument XAML in one pass over the chunks that HtmlRichTextUtils.GetChunks
 * yields. Each call makes its own converter, so no state is shared between calls. Tags go to
 * OpenTag or CloseTag and text goes to AddText. They share a stack of block containers with the
 * root at the bottom, a paragraph that is created only when content arrives, and the list of open
 * inline tags. Because open formatting is kept as unplaced templates, each new paragraph or
 * misnested close can rebuild the same formatting as fresh empty clones.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Web;
using System.Xml;

namespace com.ibm.team.workitem.ui.utils.flowdocumentutils
{
    /// <summary>
    /// Turns the HTML of rich-text work item content into the XAML of a FlowDocument that
    /// XamlReader loads. Paragraph-like tags start a new Paragraph, br a LineBreak, lists become a
    /// List of ListItems, emphasis tags a formatted Span, anchors with an absolute address a
    /// Hyperlink; the text of script, style, head and title is dropped and any other tag keeps
    /// only its text. Runs of white space count as one space, as in HTML.
    /// </summary>
    public class HtmlToFlowDocumentConverter
    {
        /// <summary>
        /// Group 1 is the closing slash, group 2 the name and group 3 the rest up to the '&gt;'.
        /// For "&lt;br /&gt;", group 2 is "br" and group 3 is " /", which the self-closing checks
        /// read.
        /// </summary>
        private static readonly Regex TagPattern = new Regex(@"^<\s*(/)?\s*([A-Za-z][\w:]*)([^>]*)>$");

        // The value may follow a backslash before its quote, as the editors write their anchors.
        private static readonly Regex AttributePattern = new Regex(
            "([\\w:-]+)\\s*=\\s*\\\\?(?:\"(?<v>[^\"]*)\"|'(?<v>[^']*)'|(?<v>[^\\s>]+))");

        /// <summary>
        /// Only ASCII white space collapses, so a decoded &amp;nbsp; (U+00A0) survives as a hard
        /// space.
        /// </summary>
        private static readonly Regex WhiteSpace = new Regex(@"[ \t\r\n\f]+");

        /// <summary>
        /// Block tags only end the current paragraph and are never pushed on blockParents, so their
        /// close does not pop anything.
        /// </summary>
        private static readonly string[] BlockTags = {
            HtmlTags.p, HtmlTags.div, HtmlTags.h1, HtmlTags.h2, HtmlTags.h3, HtmlTags.h4, HtmlTags.h5, HtmlTags.h6,
            HtmlTags.blockquote, HtmlTags.pre, HtmlTags.center, HtmlTags.address, HtmlTags.dd, HtmlTags.dt,
            HtmlTags.caption, HtmlTags.tr, HtmlTags.table, "hr"
        };

        /// <summary>
        /// While one of these is open, its text is hidden and any tag inside it is ignored.
        /// </summary>
        private static readonly string[] SkippedTags = { HtmlTags.script, HtmlTags.style, HtmlTags.head, HtmlTags.title };

        private XmlDocument document = new XmlDocument();
        /// <summary>
        /// The root FlowDocument sits at the bottom and is never popped, since the pop loop only
        /// runs down to a List or ListItem.
        /// </summary>
        private Stack<XmlElement> blockParents = new Stack<XmlElement>();
        /// <summary>
        /// This is null between blocks, so AppendInline and StartParagraph create paragraphs
        /// lazily.
        /// </summary>
        private XmlElement paragraph;
        // Open inline tags, outermost first: tag name, element name and attributes; and the
        // elements made for them in the current paragraph.
        private List<KeyValuePair<string, XmlElement>> openInlines = new List<KeyValuePair<string, XmlElement>>();
        /// <summary>
        /// While a paragraph exists, this list is parallel to openInlines: entry i is the placed
        /// clone of template i, nested inside entry i-1.
        /// </summary>
        private List<XmlElement> openElements = new List<XmlElement>();
        /// <summary>
        /// This holds the name whose close ends skipping, so a nested tag of the same name ends
        /// skipping at its first close.
        /// </summary>
        private string skippedTag;

        private HtmlToFlowDocumentConverter()
        {
            XmlElement root = document.CreateElement(FlowDocumentUtil.FlowDocumentType, FlowDocumentUtil.FlowDocumentNamespace);
            document.AppendChild(root);
            blockParents.Push(root);
        }

        /// <summary>
        /// The XAML of a FlowDocument holding the given HTML; an empty document for null or empty.
        /// </summary>
        public static string ConvertHtmlToFlowDocumentString(string html)
        {
            HtmlToFlowDocumentConverter converter = new HtmlToFlowDocumentConverter();
            // A null input is read as empty, which yields just the root element.
            foreach (string chunk in HtmlRichTextUtils.GetChunks(html ?? string.Empty))
            {
                bool isTag = HtmlRichTextUtils.IsHtmlTag(chunk);
                // A chunk that IsHtmlTag accepts but TagPattern does not fit falls through to
                // AddText and is shown as decoded text.
                Match tag = isTag ? TagPattern.Match(chunk.Trim()) : Match.Empty;
                // Chunks starting with "<!", such as comments and declarations, produce nothing.
                if (isTag && chunk.Trim().StartsWith("<!"))
                {
                    continue;
                }
                if (tag.Success)
                {
                    // The name is lowercased first, so "<B>" and "<b>" are handled alike.
                    string name = tag.Groups[2].Value.ToLowerInvariant();
                    if (tag.Groups[1].Success)
                    {
                        converter.CloseTag(name);
                    }
                    else
                    {
                        converter.OpenTag(name, tag.Groups[3].Value);
                    }
                }
                else if (converter.skippedTag == null)
                {
                    converter.AddText(HttpUtility.HtmlDecode(chunk));
                }
            }
            // Unclosed lists and spans need no closing here, because every element is attached to
            // its parent as soon as it is made.
            return converter.document.OuterXml;
        }

        private void OpenTag(string name, string attributes)
        {
            if (skippedTag != null)
            {
                return;
            }
            if (Array.IndexOf(SkippedTags, name) >= 0)
            {
                // A self-closing "<title/>" has no content, so skipping does not start.
                skippedTag = attributes.TrimEnd().EndsWith("/") ? null : name;
            }
            else if (name == "br")
            {
                AppendInline(NewElement(FlowDocumentUtil.FlowDocumentLineBreak));
            }
            else if (name == HtmlTags.ul || name == HtmlTags.ol)
            {
                EndParagraph();
                XmlElement list = NewElement(FlowDocumentUtil.FlowDocumentList);
                list.SetAttribute(FlowDocumentUtil.FlowDocumentListMarkerStyle, name == HtmlTags.ol
                    ? FlowDocumentUtil.FlowDocumentListMarkerStyleDecimal : FlowDocumentUtil.FlowDocumentListMarkerStyleDisc);
                blockParents.Peek().AppendChild(list);
                blockParents.Push(list);
            }
            else if (name == HtmlTags.li)
            {
                // An unclosed previous <li> is popped first, so sibling items do not nest.
                if (blockParents.Peek().LocalName == FlowDocumentUtil.FlowDocumentListItem)
                    CloseTag(HtmlTags.li);
                // An <li> outside any list pushes nothing, and its text lands in an ordinary
                // paragraph.
                if (blockParents.Peek().LocalName == FlowDocumentUtil.FlowDocumentList)
                {
                    XmlElement item = NewElement(FlowDocumentUtil.FlowDocumentListItem);
                    blockParents.Peek().AppendChild(item);
                    blockParents.Push(item);
                }
            }
            else if (Array.IndexOf(BlockTags, name) >= 0)
            {
                EndParagraph();
                // Headings open their paragraph at once so it carries the bold weight, and only h1
                // gets the large size; the closing tag ends it, so following text is plain.
                if (name.Length == 2 && name[0] == 'h' && char.IsDigit(name[1]))
                {
                    StartParagraph();
                    paragraph.SetAttribute(FlowDocumentUtil.FlowDocumentFontWeight, FlowDocumentUtil.FlowDocumentBoldFontWeight);
                    if (name == HtmlTags.h1)
                    {
                        paragraph.SetAttribute(FlowDocumentUtil.FlowDocumentFontSize, FlowDocumentUtil.FlowDocumentLargeFontSize);
                    }
                }
            }
            else
            {
                XmlElement element = InlineElement(name, attributes);
                // A self-closing inline tag has no content to format, so it is not opened.
                if (element != null && !attributes.TrimEnd().EndsWith("/"))
                {
                    openInlines.Add(new KeyValuePair<string, XmlElement>(name, element));
                    if (paragraph != null)
                    {
                        // The clone for the new tag goes inside the innermost one already open,
                        // and the existing clones are kept.
                        ReopenInlines(openElements.Count);
                    }
                }
            }
        }

        private void CloseTag(string name)
        {
            if (skippedTag != null)
            {
                if (skippedTag == name)
                {
                    skippedTag = null;
                }
                return;
            }
            if (name == HtmlTags.li || name == HtmlTags.ul || name == HtmlTags.ol)
            {
                string container = name == HtmlTags.li ? FlowDocumentUtil.FlowDocumentListItem : FlowDocumentUtil.FlowDocumentList;
                // A stray close with no matching container is ignored. Otherwise the loop pops
                // every inner container too: with root, List and ListItem on the stack, "</ul>"
                // pops both the ListItem and the List.
                if (Array.Exists(blockParents.ToArray(), e => e.LocalName == container))
                {
                    EndParagraph();
                    while (blockParents.Pop().LocalName != container)
                    {
                    }
                }
            }
            else if (Array.IndexOf(BlockTags, name) >= 0)
            {
                EndParagraph();
            }
            else
            {
                // The innermost tag of that name closes, and a close with no open tag is ignored.
                int index = openInlines.FindLastIndex(t => t.Key == name);
                if (index >= 0)
                {
                    openInlines.RemoveAt(index);
                    if (paragraph != null)
                    {
                        // Misnesting is repaired by rebuilding from the closed position. For
                        // "<b><i>x</b>y</i>", closing b at index 0 drops both clones and places a
                        // new italic span in the paragraph, so "y" is italic but not bold.
                        ReopenInlines(index);
                    }
                }
            }
        }

        /// <summary>
        /// The element of an inline tag, not yet placed; null for a tag that keeps only its text.
        /// </summary>
        private XmlElement InlineElement(string name, string attributes)
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            foreach (Match attribute in AttributePattern.Matches(attributes))
            {
                // Attribute names are lowercased and values entity-decoded, and a repeated
                // attribute keeps its last value.
                values[attribute.Groups[1].Value.ToLowerInvariant()] = HttpUtility.HtmlDecode(attribute.Groups["v"].Value);
            }
            XmlElement span = NewElement(FlowDocumentUtil.SpanDocument);
            switch (name)
            {
                case HtmlTags.b: case HtmlTags.bold: case HtmlTags.strong:
                    span.SetAttribute(FlowDocumentUtil.FlowDocumentFontWeight, FlowDocumentUtil.FlowDocumentBoldFontWeight);
                    return span;
                case HtmlTags.i: case HtmlTags.italic: case HtmlTags.em: case HtmlTags.cite: case HtmlTags.dfn:
                    span.SetAttribute(FlowDocumentUtil.FlowDocumentFontStyle, "Italic");
                    return span;
                case HtmlTags.u: case HtmlTags.underline:
                    span.SetAttribute(FlowDocumentUtil.FlowDocumentTextDecorations, FlowDocumentUtil.FlowDocumentUnderlineTextDecoration);
                    return span;
                case HtmlTags.s: case HtmlTags.strike: case HtmlTags.del:
                    span.SetAttribute(FlowDocumentUtil.FlowDocumentTextDecorations, FlowDocumentUtil.FlowDocumentStrikethroughTextDecoration);
                    return span;
                case HtmlTags.tt:
                    span.SetAttribute(FlowDocumentUtil.FlowDocumentFontFamily, "Courier New");
                    return span;
                case "a":
                    Uri uri;
                    string href;
                    // Relative addresses and anchors inside an open Hyperlink give null, so they
                    // keep only their text. NavigateUri gets the normalized AbsoluteUri.
                    if (values.TryGetValue("href", out href) && Uri.TryCreate(href.Trim(), UriKind.Absolute, out uri)
                        && !openInlines.Exists(t => t.Value.LocalName == FlowDocumentUtil.HyperlinkDocument))
                    {
                        XmlElement link = NewElement(FlowDocumentUtil.HyperlinkDocument);
                        link.SetAttribute(FlowDocumentUtil.HyperLinkNavigateUri, uri.AbsoluteUri);
                        return link;
                    }
                    return null;
                case "font":
                    string color;
                    // Only the color attribute is read, so a font tag with just size or face keeps
                    // only its text.
                    if (values.TryGetValue("color", out color) && IsColor(color))
                    {
                        span.SetAttribute(FlowDocumentUtil.FlowDocumentForeground, color.Trim());
                        return span;
                    }
                    return null;
                default:
                    return null;
            }
        }

        private static bool IsColor(string value)
        {
            // Accepts #rgb, #rrggbb or #aarrggbb hex, or any word of letters.
            return Regex.IsMatch(value.Trim(), "^(#([0-9A-Fa-f]{3}|[0-9A-Fa-f]{6}|[0-9A-Fa-f]{8})|[A-Za-z]+)$");
        }

        private void AddText(string text)
        {
            text = WhiteSpace.Replace(text, " ");
            // White space between blocks (no paragraph open) is dropped so it does not start an
            // empty paragraph. Inside a paragraph, a single space is kept.
            if (text.Length == 0 || (paragraph == null && text.Trim().Length == 0))
            {
                return;
            }
            XmlElement run = NewElement(FlowDocumentUtil.RunDocument);
            run.SetAttribute("Text", text);
            AppendInline(run);
        }

        private void AppendInline(XmlElement inline)
        {
            if (paragraph == null)
            {
                StartParagraph();
            }
            (openElements.Count > 0 ? openElements[openElements.Count - 1] : paragraph).AppendChild(inline);
        }

        private void StartParagraph()
        {
            // Text directly inside a list gets an implicit ListItem, which stays pushed until the
            // next <li> or the list's close pops it.
            if (blockParents.Peek().LocalName == FlowDocumentUtil.FlowDocumentList)
            {
                XmlElement item = NewElement(FlowDocumentUtil.FlowDocumentListItem);
                blockParents.Peek().AppendChild(item);
                blockParents.Push(item);
            }
            paragraph = NewElement(FlowDocumentUtil.FlowDocumentParagraph);
            blockParents.Peek().AppendChild(paragraph);
            // Formatting still open from earlier paragraphs is rebuilt, so "<b><p>a</p><p>b" gives
            // both paragraphs bold text.
            ReopenInlines(0);
        }

        /// <summary>
        /// Keeps the elements of the open inline tags before the index and places new elements for
        /// the others inside them, so text goes on in the same formatting.
        /// </summary>
        private void ReopenInlines(int index)
        {
            openElements.RemoveRange(index, openElements.Count - index);
            for (int i = index; i < openInlines.Count; i++)
            {
                // A shallow clone copies the element and its attributes but not its children, so
                // each paragraph gets its own empty span. The templates themselves are never
                // placed.
                XmlElement element = (XmlElement)openInlines[i].Value.CloneNode(false);
                (i > 0 ? openElements[i - 1] : paragraph).AppendChild(element);
                openElements.Add(element);
            }
        }

        private void EndParagraph()
        {
            // openInlines is left as it is, so formatting carries over into the next paragraph.
            paragraph = null;
            openElements.Clear();
        }

        private XmlElement NewElement(string name)
        {
            // Every element shares the root's namespace, so OuterXml declares it only once, on the
            // root.
            return document.CreateElement(name, FlowDocumentUtil.FlowDocumentNamespace);
        }
    }
}
