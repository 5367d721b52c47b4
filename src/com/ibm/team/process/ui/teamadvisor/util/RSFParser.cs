/*
 * Reads values out of RSF XML strings, where each wanted value sits in the "value" attribute of an
 * element found by tag name. Every lookup parses the string anew and accepts only a tag that
 * occurs exactly once. Any parse or missing-attribute error becomes a logged warning plus a
 * default result: UNKNOWN, null, or an empty or partial map. GetDescription reads the text value
 * and parses it again as XML to pull out the description element, and GetUUIDFromHandle picks one
 * token from a space-separated handle.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Diagnostics;

using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.process.ui.teamadvisor.data;

namespace com.ibm.team.process.ui.teamadvisor.util
{
    public class RSFParser
    {
        // Advice Data Tags
        private const string PROBLEM_ID_TAG = "fRequires";
        private const string ISA_HANDLE = "handle";
        private const string TEXT_TAG = "text";
        private const string DESCRIPTION_TAG = "description";

        // Generic tokenize for status string
        private const char SPACE = ' ';

        // Problem ID Method
        public static AdviseType GetAdviseType(string xmlData)
        {
            if (!String.IsNullOrEmpty(xmlData))
            {
                // query for all problem ids
                try
                {
                    // XML Parse
                    XmlDocument doc = new XmlDocument();
                    doc.XmlResolver = null;
                    doc.InnerXml = xmlData;
                    XmlNodeList problemIdNodes = doc.GetElementsByTagName(PROBLEM_ID_TAG);
                    // Zero or several fRequires elements both give UNKNOWN; a single element
                    // without a value attribute makes the next line throw, which is caught and
                    // also gives UNKNOWN.
                    if (problemIdNodes.Count == 1)
                    {
                        return ServerAdviseTypes.GetAdviseType(problemIdNodes[0].Attributes["value"].Value);
                    }
                }
                catch (Exception e)
                {
                    RTCTrace.Msg(TraceLevel.Warning, "Error parsing RSF for ProblemID" + e);
                }
            }
            return AdviseType.UNKNOWN;
        }

        /// <summary>
        /// Returns the value attribute of the single element named tagName, or null when either
        /// argument is empty, the tag occurs zero or several times, or parsing fails.
        /// </summary>
        public static string GetValueByTag(string xmlData, string tagName)
        {
            if (!String.IsNullOrEmpty(xmlData) && !String.IsNullOrEmpty(tagName))
            {
                // query for all problem ids
                try
                {
                    // XML Parse
                    XmlDocument doc = new XmlDocument();
                    doc.XmlResolver = null;
                    doc.InnerXml = xmlData;
                    XmlNodeList textNodes = doc.GetElementsByTagName(tagName);
                    if (textNodes.Count == 1)
                    {
                        return textNodes[0].Attributes["value"].Value;
                    }
                }
                catch (Exception e)
                {
                    RTCTrace.Msg(TraceLevel.Warning, "Error parsing RSF for tag" + e);
                }
            }
            return null;
        }

        public static string GetDescription(string xmlData)
        {
            // The text tag's value attribute holds XML of its own, escaped inside the outer
            // document, and it is parsed a second time here.
            string description = RSFParser.GetValueByTag(xmlData, RSFParser.TEXT_TAG);
            if (!String.IsNullOrEmpty(description))
            {
                try
                {
                    // XML Parse
                    XmlDocument doc = new XmlDocument();
                    doc.XmlResolver = null;
                    doc.InnerXml = description;
                    XmlNodeList ndList = doc.GetElementsByTagName(DESCRIPTION_TAG);
                    if (ndList.Count == 1)
                    {
                        // InnerXml keeps the child markup, so the result is the description body
                        // with its inner tags but without the description tags themselves.
                        return ndList[0].InnerXml;
                    }
                }
                catch (Exception e)
                {
                    RTCTrace.Msg(TraceLevel.Warning, "Error parsing RSF for description" + e);
                }
            }
            return null;
        }

        public static IDictionary<string, string> GetValuesByTags(string xmlData, string[] tagNames)
        {
            IDictionary<string, string> valueMap = new Dictionary<string, string>();
            // The map is created before the try, so an exception partway through the tag loop
            // returns the tags already read rather than an empty map.
            if (!String.IsNullOrEmpty(xmlData) && tagNames != null && tagNames.Length > 0)
            {
                // query for all problem ids
                try
                {
                    // XML Parse
                    XmlDocument doc = new XmlDocument();
                    doc.XmlResolver = null;
                    doc.InnerXml = xmlData;
                    foreach (String tagName in tagNames)
                    {
                        XmlNodeList textNodes = doc.GetElementsByTagName(tagName);
                        // ContainsKey skips names repeated in tagNames; tags that are absent or
                        // repeated in the XML are left out of the map.
                        if (textNodes.Count == 1 && !valueMap.ContainsKey(tagName))
                        {
                            valueMap[tagName] = textNodes[0].Attributes["value"].Value;
                        }
                    }
                }
                catch (Exception e)
                {
                    RTCTrace.Msg(TraceLevel.Warning, "Error parsing RSF for tags" + e);
                }
            }
            return valueMap;
        }

        private static string[] TokenizeHandleString(string handleStr)
        {
            // Splits on each single space, so two spaces in a row produce an empty token and
            // change the token count.
            return !String.IsNullOrEmpty(handleStr) ? handleStr.Split(SPACE) : null;
        }

        public static string GetUUIDFromHandle(string handleStr)
        {
            string[] handleToks = TokenizeHandleString(handleStr);
            // Only a four-token handle is accepted, and its third token is returned, e.g. "a b c
            // d" gives "c"; any other count gives null.
            return handleToks != null && handleToks.Length == 4 ? handleToks[2] : null;
        }
    }
}
