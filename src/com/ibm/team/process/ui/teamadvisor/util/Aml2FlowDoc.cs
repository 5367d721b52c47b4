/*
 * Converts the description markup of an advice into a WPF flow-document Section string, and reads
 * the name and attributes of a single XML element into a map. ConvertAml2Xaml works by string
 * replacement in a fixed order: it wraps the input in a paragraph, then turns each known link
 * element into a Hyperlink through TryReplaceLinks and GetHyperlink. It then renames the
 * paragraph, mono, em, item and list tags and wraps everything in the Section prefix. Both public
 * methods log any exception as a warning and report failure by returning null or false instead of
 * throwing.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using com.ibm.team.RTC.NET.diagnostic;
using System.Diagnostics;

namespace com.ibm.team.process.ui.teamadvisor.util
{
    public static class Aml2FlowDoc
    {
        // Amd2Fd Statics
        private const string DESCRIPTION_TAG = "description";
        private const string PARAGRAPH_TAG = "paragraph";
        private const string EM_TAG = "em";
        private const string MONO_TAG = "mono";
        private const string LIST_TAG = "list";
        private const string ITEM_TAG = "item";

        private class AmlLinkData
        {
            public string OpenLink { get; private set; }
            public string CloseLink { get; private set; }
            public string ParmTag { get; private set; }
            public AmlLinkData(string openLink, string closeLink, string parmTag)
            {
                OpenLink = openLink;
                CloseLink = closeLink;
                ParmTag = parmTag;
            }
        }

        /// <summary>
        /// Each entry pairs a link element name, given without '&lt;' so the '&lt;' in the input
        /// stays in place, with its closing tag and with the parameter tag put in front of the
        /// NavigateUri text; ConvertAml2Xaml handles the entries in this array order.
        /// </summary>
        private static AmlLinkData[] AML_LINKS = new AmlLinkData[] {
            new AmlLinkData("changeset-link", "</changeset-link>", AmlConstants.CHANGESET_PARM_TAG),
            new AmlLinkData("component-link", "</component-link>", AmlConstants.COMPONENT_PARM_TAG),
            new AmlLinkData("workspace-link", "</workspace-link>", AmlConstants.WORKSPACE_PARM_TAG),
            new AmlLinkData("process-area-link", "</process-area-link>", AmlConstants.PROCESS_AREA_PARM_TAG),
            new AmlLinkData("workitem-link", "</workitem-link>", AmlConstants.WORKITEM_PARM_TAG),
            new AmlLinkData("versionable-link", "</versionable-link>", AmlConstants.VERSIONABLE_PARM_TAG),
        };

        // flow doc statics
        private const string FD_PREFIX = "<Section xml:space=\"preserve\" xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\">";
        private const string FD_END_SECTION_TAG = "</Section>";
        private const string FD_PARAGRAPH_TAG = "Paragraph";
        private const string FD_LIST_TAG = "List";
        private const string FD_ITEM_TAG = "ListItem";
        private const string MARKER_STYLE = "MarkerStyle";
        private const string MARKER_STYLE_VALUE = "Disc";
        private const string FD_RUN_TAG = "Run";
        private const string FONT_STYLE = "FontStyle";
        private const string FONT_STYLE_VALUE = "italic";
        private const string HYPERLINK = "Hyperlink";
        private const string NAVIGATEURI = "NavigateUri";

        /// <summary>
        /// Escaped quote written into the NavigateUri text, so attribute text that held quotes
        /// stays inside the quoted value.
        /// </summary>
        private static string QUOTE = "&quot;";

        /**
         *  <Section xml:space="preserve" 
          xmlns="http://schemas.microsoft.com/winfx/2006/xaml/presentation">
          <Paragraph>Team Area : <Hyperlink NavigateUri="ProcessArea Link">SCCM say hello</Hyperlink></Paragraph>
        </Section>
         * 
         */
        public static string ConvertAml2Xaml(string amlString)
        {
            try
            {
                // Null or empty input skips the conversion and falls through to return null.
                if (!String.IsNullOrEmpty(amlString))
                {
                    // 1. add <paragraph> tags if they do not exist
                    string startTag = String.Format("<{0}>", PARAGRAPH_TAG);
                    string endTag = String.Format("</{0}>", PARAGRAPH_TAG);
                    // Only a leading <paragraph> counts; input that starts with any other tag,
                    // such as a list, is wrapped as well.
                    if (!amlString.StartsWith(startTag))
                    {
                        amlString = String.Format("{0}{1}{2}", startTag, amlString, endTag);
                    }

                    // 2. replace all our links with something proper for the flow document
                    for (int i = 0; i < AML_LINKS.Length; i++)
                    {
                        string xamlString;
                        bool ret;
                        // Each pass converts the first remaining occurrence, plus any identical
                        // copies because Replace is global; the loop ends when TryReplaceLinks
                        // finds no further open/close pair for this link kind.
                        do
                        {
                            ret = TryReplaceLinks(amlString, AML_LINKS[i].OpenLink, AML_LINKS[i].CloseLink, AML_LINKS[i].ParmTag, out xamlString);
                            if (ret)
                            {
                                amlString = xamlString;
                            }
                        } while (ret);
                    }

                    // 3. replace any of our common html tags
                    amlString = ReplaceTag(amlString, PARAGRAPH_TAG, FD_PARAGRAPH_TAG);
                    // mono content becomes a plain Paragraph.
                    amlString = ReplaceTag(amlString, MONO_TAG, FD_PARAGRAPH_TAG);
                    amlString = amlString.Replace(String.Format("<{0}>", EM_TAG), String.Format("<{0} {1}=\"{2}\"", FD_RUN_TAG, FONT_STYLE, FONT_STYLE_VALUE));
                    amlString = amlString.Replace(String.Format("</{0}>", EM_TAG), String.Format("</{0}>", FD_RUN_TAG));

                    // 4. deal with the unordered list - .. these get a disc since that is their default
                    amlString = ReplaceTag(amlString, ITEM_TAG, FD_ITEM_TAG);
                    // A WPF ListItem holds blocks, so each item's content is wrapped in a
                    // Paragraph; this runs after item was renamed to ListItem so that it matches
                    // the new tag.
                    amlString = amlString.Replace(String.Format("<{0}>", FD_ITEM_TAG), String.Format("<{0}><{1}>", FD_ITEM_TAG, FD_PARAGRAPH_TAG));
                    amlString = amlString.Replace(String.Format("</{0}>", FD_ITEM_TAG), String.Format("</{0}></{1}>", FD_PARAGRAPH_TAG, FD_ITEM_TAG));
                    // The open list tag is matched with a trailing space because it carries a type
                    // attribute, e.g. <list type="bullets"> becomes <List MarkerStyle="Disc">
                    // after the replacements below.
                    amlString = amlString.Replace(String.Format("<{0} ", LIST_TAG), String.Format("<{0} ", FD_LIST_TAG));
                    amlString = amlString.Replace(String.Format("</{0}>", LIST_TAG), String.Format("</{0}>", FD_LIST_TAG));
                    amlString = amlString.Replace("type=\"bullets\"", String.Format("{0}=\"{1}\"", MARKER_STYLE, MARKER_STYLE_VALUE));

                    // 5. place wrapper
                    return String.Format("{0}{1}{2}", FD_PREFIX, amlString, FD_END_SECTION_TAG);
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, "Error parsing description string " + e);
            }
            return null;
        }


        /// <summary>
        /// Parses xmlString and reports its first child node's name in keyName and that node's
        /// attributes in valueMap; returns true only when the node has an attribute collection.
        /// valueMap is never null, even when false is returned.
        /// </summary>
        public static bool ParseDescriptionString(string xmlString, out string keyName, out IDictionary<string, string> valueMap)
        {
            valueMap = new Dictionary<string, string>();
            keyName = null;
            try
            {
                // make sure its xml
                if (!String.IsNullOrEmpty(xmlString))
                {
                    XmlDocument doc = new XmlDocument();
                    // A null resolver stops the parser from fetching external DTDs or entities
                    // while it loads the string.
                    doc.XmlResolver = null;
                    doc.InnerXml = xmlString;
                    XmlNode rootNode = doc.FirstChild;
                    // Attributes is null for non-element nodes, e.g. an XML declaration or comment
                    // as the first child, and the method then returns false.
                    if (rootNode != null && rootNode.Attributes != null)
                    {
                        // get the key name
                        keyName = rootNode.Name;
                        foreach (Object o in rootNode.Attributes)
                        {
                            XmlNode xmlAttrNode = o as XmlNode;
                            if (xmlAttrNode != null)
                            {
                                string key = xmlAttrNode.Name;
                                string value = xmlAttrNode.Value;
                                // If a name repeats, the first value is kept.
                                if (!valueMap.ContainsKey(key))
                                {
                                    valueMap[key] = value;
                                }
                            }
                        }
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, "Error parsing description string " + e);
            }
            return false;
        }

        /**
         * Replace all of our known tags with tags from the flow document xml schema
         */
        private static string ReplaceTag(string amlString, string htmlTag, string xamlTag)
        {
            amlString = amlString.Replace(String.Format("<{0}>", htmlTag), String.Format("<{0}>", xamlTag));
            amlString = amlString.Replace(String.Format("</{0}>", htmlTag), String.Format("</{0}>", xamlTag));
            return amlString;
        }

        /// <summary>
        /// Finds the first openLink and the first endLink and replaces only when the close comes
        /// after the open and at least one character follows the close tag, which the paragraph
        /// wrapper added earlier normally supplies. On false, replacedString is the input
        /// unchanged.
        /// </summary>
        private static bool TryReplaceLinks(string amlString, string openLink, string endLink, string parmsTag, out string replacedString)
        {
            replacedString = amlString;
            int start = amlString.IndexOf(openLink);
            int end = amlString.IndexOf(endLink);
            if (start != -1 && end != -1 && end > start && (end + endLink.Length < amlString.Length))
            {
                // The span runs from the element name, just after '<', through the end of the
                // close tag.
                string linkString = amlString.Substring(start, (end + endLink.Length) - start);
                replacedString = amlString.Replace(linkString, GetHyperlink(linkString, openLink, endLink, parmsTag));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Example for changeset-link, with P standing for its parameter tag: "changeset-link
        /// id=\"5\"&gt;Fix&lt;/changeset-link&gt;" gives linkName "changeset-link id=\"5\"" and
        /// href "P id=&amp;quot;5&amp;quot;", and the result is "Hyperlink NavigateUri=\"P
        /// id=&amp;quot;5&amp;quot;\"&gt;Fix&lt;/Hyperlink&gt;".
        /// </summary>
        private static string GetHyperlink(string linkString, string openLink, string endLink, string parmsTag)
        {
            // items
            int closeTag = linkString.IndexOf('>');
            string linkName = linkString.Substring(0, closeTag);
            // The href is the attribute text between the tag name and '>'. Embedded quotes are
            // escaped with &quot; so the text can sit inside the NavigateUri="..." value.
            string href = linkString.Substring(openLink.Length, closeTag - openLink.Length);
            href = href.Replace("\"", QUOTE).Trim();
            // The parameter tag takes the place of the element name that was cut away, so the
            // NavigateUri still records which kind of link it was.
            href = String.Format("{0} {1}", parmsTag, href);  // add back in the stripped out tag

            // place in flow document format
            linkString = linkString.Replace(linkName, String.Format("{0} {1}=\"{2}\"", HYPERLINK, NAVIGATEURI, href));
            linkString = linkString.Replace(endLink, String.Format("</{0}>", HYPERLINK));
            return linkString;
        }
    }
}
