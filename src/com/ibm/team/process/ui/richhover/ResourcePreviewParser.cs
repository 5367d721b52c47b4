using com.ibm.team.foundation.json;
using com.ibm.team.foundation.ui.labels;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.RTC.NET.diagnostic;
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Xml;
using System.Xml.XPath;

namespace com.ibm.team.process.ui.richhover
{
#if !BASICUI
    /// <summary>
    /// This class parses compact rendering xml into an object
    /// </summary>
    class ResourcePreviewParser
    {
        private const String TERMS_NS = "http://purl.org/dc/terms/";
        private const String OSLC_TITLE_URI = "/rdf:RDF/oslc:Compact/dc:title";
        private const String OSLC_ICON_URI = "/rdf:RDF/oslc:Compact/oslc:icon/@rdf:resource";
        private const String OSLC_SMALL_PREVIEW_URI = "/rdf:RDF/oslc:Compact/oslc:smallPreview/oslc:Preview/oslc:document/@rdf:resource";
        private const String OSLC_SMALL_WIDTH_URI = "/rdf:RDF/oslc:Compact/oslc:smallPreview/oslc:Preview/oslc:hintWidth";
        private const String OSLC_SMALL_HEIGHT_URI = "/rdf:RDF/oslc:Compact/oslc:smallPreview/oslc:Preview/oslc:hintHeight";
        private const String OSLC_LARGE_PREVIEW_URI = "/rdf:RDF/oslc:Compact/oslc:largePreview/oslc:Preview/oslc:document/@rdf:resource";
        private const String OSLC_LARGE_WIDTH_URI = "/rdf:RDF/oslc:Compact/oslc:largePreview/oslc:Preview/oslc:hintWidth";
        private const String OSLC_LARGE_HEIGHT_URI = "/rdf:RDF/oslc:Compact/oslc:largePreview/oslc:Preview/oslc:hintHeight";
        private const String CR_TITLE_URI = "/jp:CompactRendering/dc:title";
        private const String CR_ICON_URI = "/jp:CompactRendering/jp:icon/@rdf:resource";
        private const String CR_SMALL_PREVIEW_URI = "/jp:CompactRendering/jp:smallPreview/@rdf:resource";
        private const String CR_SMALL_WIDTH_URI = "/jp:CompactRendering/jp:smallPreview/@jp:preferred_width";
        private const String CR_SMALL_HEIGHT_URI = "/jp:CompactRendering/jp:smallPreview/@jp:preferred_height";
        private const String CR_LARGE_PREVIEW_URI = "/jp:CompactRendering/jp:largePreview/@rdf:resource";
        private const String CR_LARGE_WIDTH_URI = "/jp:CompactRendering/jp:largePreview/@jp:preferred_width";
        private const String CR_LARGE_HEIGHT_URI = "/jp:CompactRendering/jp:largePreview/@jp:preferred_height";

        private static string COMPACT_RENDERING = "compactRendering";
        private static string TITLE = "title";
        private static string ABBREVIATION = "abbreviation";
        private static string SHORTTITLE = "shortTitle";
        private static string ICON = "icon";
        private static string SMALL_PREVIEW = "smallPreview";
        private static string SMALL_WIDTH = "smallWidth"; 
        private static string SMALL_HEIGHT = "smallHeight";
        private static string LARGE_PREVIEW = "largePreview";
        private static string LARGE_WIDTH = "largeWidth";
        private static string LARGE_HEIGHT = "largeHeight";
        private static string OAUTH_ERROR = "oauthRequired";
        private static string TOKEN = "token";

        private static string OSLC_COMPACT = "oslcCompact";
        private static string DOCUMENT = "document";
        private static string HINT_WIDTH = "hintWidth";
        private static string HINT_HEIGHT = "hintHeight";

        private static string INITIAL_HEIGHT = "initialHeight";

        public static bool AuthRequired(string compactRenderingJson, string linkUrl, out string token)
        {
            token = null;
            JSONObject jsonObject = null;
            if (!string.IsNullOrEmpty(compactRenderingJson))
            {
                jsonObject = JSONObject.ParseAny(new StringReader(compactRenderingJson)) as JSONObject;
            }

            if (jsonObject == null)
            {
                return false;
            }

            return AuthRequired(jsonObject, linkUrl, out token);
        }

        public static bool AuthRequired(JSONObject compactRenderingJson, string linkUrl, out string token)
        {
            token = null;
            JSONObject previewJsonForLinkUrl = GetPreviewJSON(compactRenderingJson, linkUrl);
            if (previewJsonForLinkUrl == null) { return false; }

            bool authRequired = false;
            if (previewJsonForLinkUrl.Contains(OAUTH_ERROR))
            {
                object oauth = previewJsonForLinkUrl.Get(OAUTH_ERROR);
                authRequired = oauth != null && oauth.ToString().Equals(bool.TrueString);
                token = previewJsonForLinkUrl.Get(TOKEN) as string;
            }

            return authRequired;
        }

        

        public static RichHoverData ParseCompactRenderingJson(JSONObject compactRenderingJson, string linkUrl)
        {
            var previewJsonForLinkUrl = GetPreviewJSON(compactRenderingJson, linkUrl);
            
            if (previewJsonForLinkUrl == null)
            {
                return null;
            }

            string key = COMPACT_RENDERING; // legacy style
            bool isOslcCompact = false;
            if (previewJsonForLinkUrl.Contains(OSLC_COMPACT))
            {
                key = OSLC_COMPACT;
                isOslcCompact = true;
            }

            JSONObject json = previewJsonForLinkUrl.Get(key) as JSONObject;
            if (json == null)
            {
                return null;
            }
            RichHoverData data = new RichHoverData()
            {
                Title = Decode(json.Get(TITLE) as string),
                IconUrl = json.Get(ICON) as string,
                RequiresAuthentication = false  
            };

            if (isOslcCompact)
            {
                JSONObject smallPreview = json.Get(SMALL_PREVIEW) as JSONObject;
                if (smallPreview != null)
                {
                    data.SmallPreview = smallPreview.Get(DOCUMENT) as String;
                    data.SmallSize = new Size(parseSizeInToPx(smallPreview.Get(HINT_WIDTH) as string), parseSizeInToPx(smallPreview.Get(HINT_HEIGHT) as string));
                }

                JSONObject largePreview = json.Get(LARGE_PREVIEW) as JSONObject;
                if (largePreview != null)
                {
                    data.LargePreview = largePreview.Get(DOCUMENT) as string;
                    data.LargeSize = new Size(parseSizeInToPx(largePreview.Get(HINT_WIDTH) as string), parseSizeInToPx(largePreview.Get(HINT_HEIGHT) as string));
                }
            }
            else
            {
                data.SmallPreview = json.Get(SMALL_PREVIEW) as string;
                data.SmallSize = new Size(parseSizeInDouble(json.Get(SMALL_WIDTH)), parseSizeInDouble(json.Get(SMALL_HEIGHT)));
                data.LargePreview = json.Get(LARGE_PREVIEW) as string;
                data.LargeSize = new Size(parseSizeInDouble(json.Get(LARGE_WIDTH)), parseSizeInDouble(json.Get(LARGE_HEIGHT)));
            }

            return data;
        }

        private static JSONObject GetPreviewJSON(JSONObject compactRenderingJson, string linkUrl)
        {
            if (compactRenderingJson == null)
            {
                return null;
            }
            string key = GetKey(compactRenderingJson, linkUrl, false);
            JSONObject previewJsonForLinkUrl = compactRenderingJson.Get(key) as JSONObject;
            if (previewJsonForLinkUrl == null)
            {
                key = GetKey(compactRenderingJson, linkUrl, true);
                previewJsonForLinkUrl = compactRenderingJson.Get(key) as JSONObject;
            }
            if (previewJsonForLinkUrl == null)
            {
                var unescapedUrl = System.Web.HttpUtility.UrlDecode(linkUrl);
                if (!string.Equals(linkUrl, unescapedUrl) && !string.IsNullOrEmpty(unescapedUrl))
                {
                    key = GetKey(compactRenderingJson, unescapedUrl, false);
                    previewJsonForLinkUrl = compactRenderingJson.Get(key) as JSONObject;
                    if (previewJsonForLinkUrl == null)
                    {
                        key = GetKey(compactRenderingJson, unescapedUrl, true);
                        previewJsonForLinkUrl = compactRenderingJson.Get(key) as JSONObject;
                    }
                }
            }
            return previewJsonForLinkUrl;
        }

        internal static RichHoverData ParseResponseXML(String response)
        {
            RichHoverData data = null;

            if (!string.IsNullOrEmpty(response))
            {
                if (!response.Contains(TERMS_NS))
                {
                    return null;
                }
                try
                {
                    XmlDocument xmlDocument = new XmlDocument();
                    xmlDocument.XmlResolver = null;
                    
                    xmlDocument.InnerXml = response;
                    XPathNavigator navigator = xmlDocument.CreateNavigator();
                    XmlNamespaceManager manager = GetNamespaceManager(navigator);

                    data = new RichHoverData();
                    data.Title = GetValue(navigator, manager, OSLC_TITLE_URI, CR_TITLE_URI);
                    data.IconUrl = GetValue(navigator, manager, OSLC_ICON_URI, CR_ICON_URI);
                    data.LargePreview = GetValue(navigator, manager, OSLC_LARGE_PREVIEW_URI, CR_LARGE_PREVIEW_URI);
                    data.SmallPreview = GetValue(navigator, manager, OSLC_SMALL_PREVIEW_URI, CR_SMALL_PREVIEW_URI);

                    if (!string.IsNullOrEmpty(data.LargePreview))
                    {
                        string width = GetValue(navigator, manager, OSLC_LARGE_WIDTH_URI, CR_LARGE_WIDTH_URI);
                        string height = GetValue(navigator, manager, OSLC_LARGE_HEIGHT_URI, CR_LARGE_HEIGHT_URI);
                        data.LargeSize = new Size(CalculatePixelValue(width), CalculatePixelValue(height));
                    }

                    if (!string.IsNullOrEmpty(data.SmallPreview))
                    {
                        string width = GetValue(navigator, manager, OSLC_SMALL_WIDTH_URI, CR_SMALL_WIDTH_URI);
                        string height = GetValue(navigator, manager, OSLC_SMALL_HEIGHT_URI, CR_SMALL_HEIGHT_URI);
                        data.SmallSize = new Size(CalculatePixelValue(width), CalculatePixelValue(height));
                    }
                }
                catch (Exception e)
                {
                    RTCTrace.Msg(TraceLevel.Warning, "Error parsing hover XML " + e);
                }
            }
            return data;
        }

        private static XmlNamespaceManager GetNamespaceManager(XPathNavigator navigator)
        {
            if (navigator != null)
            {
                XmlNamespaceManager manager = new XmlNamespaceManager(navigator.NameTable);
                manager.AddNamespace("rdf", "http://www.w3.org/1999/02/22-rdf-syntax-ns#");
                manager.AddNamespace("dc", TERMS_NS);
                manager.AddNamespace("jp", "http://jazz.net/xmlns/prod/jazz/presentation/1.0/");
                manager.AddNamespace("oslc", "http://open-services.net/ns/core#");
                return manager;
            }
            return null;
        }

        public static String GetValue(XPathNavigator navigator, XmlNamespaceManager manager, String oslcXQuery,
            String crXQuery)
        {

            XPathNavigator result = navigator.SelectSingleNode(oslcXQuery, manager);
            if (result == null)
            {
                result = navigator.SelectSingleNode(crXQuery, manager);
            }
            if (result == null)
            {
                return null;
            }
            return result.Value;
        }

        private static int CalculatePixelValue(String value)
        {
            int size = 0;
            if (!string.IsNullOrEmpty(value))
            {
                if (value.Contains("em"))
                {
                    value = value.Replace("em", "");
                    Int32.TryParse(value, out size);
                    size *= 16;
                }
                else if (value.Contains("ex"))
                {
                    value = value.Replace("ex", "");
                    Int32.TryParse(value, out size);
                    size *= 16;
                }
                else if (value.Contains("px"))
                {
                    value = value.Replace("px", "");
                    Int32.TryParse(value, out size);
                }
                else
                {
                    Int32.TryParse(value, out size);
                }
            }
            return size;
        }

        private static String Decode(String str)
        {
            if (!string.IsNullOrEmpty(str))
            {
                return LabelUtil.RemoveControlCharacters(System.Web.HttpUtility.HtmlDecode(str));
            }
            return str;
        }

        private static string GetKey(JSONObject response, string linkUrl, bool usePublicURI)
        {
            // This method is given a linkUrl and it acutally tries it's best to be a very lenient and accomodative 
            // for possible variants of Server URL to ensure match is possible 
            // (server could return https vs http etc)
            string key = null;
            if (!string.IsNullOrEmpty(linkUrl))
            {
                if (usePublicURI)
                {
                    var repo = GetConnectedRepositoryForUri(linkUrl);
                    if (repo != null && repo.ServerInfo != null && !string.IsNullOrEmpty(repo.ServerInfo.PublicUri))
                    {
                        linkUrl = ReplaceWithPublicURL(linkUrl, repo.ConnectionInfo.RepositoryURI, repo.ServerInfo.PublicUri);
                    }
                }
                key = linkUrl;
                var keys = response.Keys;
                foreach (var reply in keys)
                {
                    var possibleMatchingUrl = reply as string;
                    if (!string.IsNullOrEmpty(possibleMatchingUrl))
                    {
                        // query reply may be modified for https/http etc, while links may be partial url
                        if (linkUrl.Equals(possibleMatchingUrl) || linkUrl.StartsWith(possibleMatchingUrl))
                        {
                            key = possibleMatchingUrl;
                            break;
                        }
                    }
                }
            }
            return key;
        }

        private static string ReplaceWithPublicURL(string linkUrl, string repositoryUri, string publicUri)
        {
            return linkUrl.Replace(SuffixSlash(repositoryUri), SuffixSlash(publicUri));
        }

        private static string SuffixSlash(string url)
        {
            if (!string.IsNullOrEmpty(url) && !url.EndsWith("/"))
            {
                url += "/";
            }

            return url;
        }

        private static ITeamRepository GetConnectedRepositoryForUri(string uri)
        {
            ITeamRepository teamRepository = null;
            if (TeamPlatform.GetTeamRepositoryClient().DoesArtifactBelongToaManagedRepository(uri, out teamRepository)
                && teamRepository != null && teamRepository.State == TeamRepositoryState.LOGGED_IN)
            {
                return teamRepository;
            }
            return null;
        }

        /// <summary>
        /// This method parse the object as a <see cref="System.Windows.Size"/>.  This only works for <code>long</code>, <code>double</code>, <code>int</code> 
        /// and <code>string</code> type.  If parse size failed, the <code>300d</code> will be returned
        /// </summary>
        /// <param name="size"></param>
        /// <returns></returns>
        private static double parseSizeInDouble(Object size)
        {
            if (size != null)
            {
                if (size is long) { return (long) size; }
                if (size is double) { return (double) size; }
                if (size is int) { return (int) size; }
                if (size is String)
                {
                    try
                    {
                        return Double.Parse((size as string));
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return 300d;
        }

        public enum SizeUnit
        {
            px,
            em
        }

        private static double parseSizeInToPx(string sizeString)
        {
            if (sizeString != null)
            {
                try
                {
                    sizeString = sizeString.Trim();
                    string sizeNumberS;
                    if (sizeString.EndsWith(SizeUnit.em + "") || sizeString.EndsWith(SizeUnit.px + ""))
                    {
                        sizeNumberS = sizeString.Substring(0, sizeString.Length - 2);
                    }
                    else
                    {
                        sizeNumberS = sizeString;
                    }

                    double sizeInPx = double.Parse(sizeNumberS);
                    if (sizeString.EndsWith(SizeUnit.em + ""))
                    {
                        return sizeInPx * 12;
                    }

                    return sizeInPx;
                }
                catch (Exception e)
                {
                    RTCTrace.Msg(TraceLevel.Warning, "Error parsing size string " + e);
                }
            }
            return 300d;
        }
    }
#endif
}
