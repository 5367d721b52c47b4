using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Web;
using System.Windows;
using System.Xml;
using com.ibm.team.repository;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.service.rest;
using com.ibm.team.repository.service.rest.internalimpl;

namespace com.ibm.team.filesystem.client
{
    /// <summary>
    /// The change request side of a change set's change request link. A change request lives on
    /// an OSLC change management server and links back to the change set; the client reaches it
    /// through the proxy of the change set's repository, which signs the request with the OAuth
    /// access it holds for that server.
    /// </summary>
    public static class ChangeRequestUtils
    {
        /// <summary>
        /// The header of a proxy reply that needs an OAuth sign-in at the change request server:
        /// the address of the sign-in page, whose query holds the request token.
        /// </summary>
        private const string OAUTH_URL_HEADER = "X-jazz-web-oauth-url";
        private const string RDF_NAMESPACE = "http://www.w3.org/1999/02/22-rdf-syntax-ns#";
        private const string OSLC_CM_NAMESPACE = "http://open-services.net/ns/cm#";
        private const string CHANGE_SET_RESOURCE = "com.ibm.team.scm.ChangeSet/";

        /// <summary>
        /// Removes the back links to the change set from the change request at targetUri: reads
        /// the change request through the repository's proxy, drops every property that points at
        /// the change set and writes the change request back. Returns false when it held no such
        /// link. The suffix carries the OAuth tokens of a sign-in (see GetOAuthTokens).
        /// </summary>
        /// <param name="parent">the control the removal was started from</param>
        /// <param name="repoURL">the repository of the change set</param>
        /// <param name="targetUri">the change request</param>
        /// <param name="changeSetItemId">the change set whose back links are removed</param>
        /// <param name="suffix">query parameters added to the proxy request</param>
        /// <exception cref="OslcLoginFailedException">the change request server wants a sign-in;
        /// its URL is the sign-in page</exception>
        public static bool TryRemoveBackLink(DependencyObject parent, string repoURL, string targetUri, string changeSetItemId, string suffix = "")
        {
            return EditChangeRequest(repoURL, targetUri, suffix, doc =>
            {
                List<XmlElement> backLinks = new List<XmlElement>();
                foreach (XmlElement element in doc.GetElementsByTagName("*"))
                {
                    if (IsChangeSetUri(element.GetAttribute("resource", RDF_NAMESPACE), changeSetItemId))
                    {
                        backLinks.Add(element);
                    }
                }
                if (backLinks.Count == 0)
                {
                    return false;
                }
                foreach (XmlElement backLink in backLinks)
                {
                    backLink.ParentNode.RemoveChild(backLink);
                }
                return true;
            });
        }

        /// <summary>
        /// Adds a back link to the change set at changeSetUri to the change request at targetUri:
        /// reads the change request through the repository's proxy, adds an
        /// oslc_cm:tracksChangeSet property pointing at the change set and writes the change request
        /// back. Returns false when it held such a link already, or when there was no change
        /// request to read. The suffix carries the OAuth tokens of a sign-in (see GetOAuthTokens).
        /// </summary>
        /// <param name="repoURL">the repository of the change set</param>
        /// <param name="targetUri">the change request</param>
        /// <param name="changeSetUri">the web address of the change set</param>
        /// <param name="suffix">query parameters added to the proxy request</param>
        /// <exception cref="OslcLoginFailedException">the change request server wants a sign-in;
        /// its URL is the sign-in page</exception>
        public static bool TryAddBackLink(string repoURL, string targetUri, string changeSetUri, string suffix = "")
        {
            return EditChangeRequest(repoURL, targetUri, suffix, doc =>
            {
                XmlElement changeRequest = doc.GetElementsByTagName("ChangeRequest", OSLC_CM_NAMESPACE)[0] as XmlElement;
                if (changeRequest == null)
                {
                    return false;
                }
                foreach (XmlElement link in doc.GetElementsByTagName("tracksChangeSet", OSLC_CM_NAMESPACE))
                {
                    if (link.GetAttribute("resource", RDF_NAMESPACE) == changeSetUri)
                    {
                        return false;
                    }
                }
                XmlElement backLink = doc.CreateElement("oslc_cm", "tracksChangeSet", OSLC_CM_NAMESPACE);
                backLink.SetAttribute("resource", RDF_NAMESPACE, changeSetUri);
                changeRequest.AppendChild(backLink);
                return true;
            });
        }

        /// <summary>
        /// Reads the change request at targetUri through the repository's proxy, lets edit change
        /// it and writes it back when edit returns true. Returns false when there was no change
        /// request to read or edit left it as it was.
        /// </summary>
        private static bool EditChangeRequest(string repoURL, string targetUri, string suffix, Func<XmlDocument, bool> edit)
        {
            ITeamRepository repository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(repoURL);
            IGenericWebService webService = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository).GetGenericContentInterface();
            string proxyUri = "proxy?uri=" + Uri.EscapeDataString(targetUri) + (suffix ?? string.Empty);
            try
            {
                webService.setOslcVersion("2.0");
                byte[] content = webService.getContent(proxyUri);
                // A redirected request gives no change request to change.
                if (content == null)
                {
                    return false;
                }

                XmlDocument doc = new XmlDocument();
                // A null resolver keeps the loader from fetching external DTDs or entities.
                doc.XmlResolver = null;
                doc.Load(new MemoryStream(content));
                if (!edit(doc))
                {
                    return false;
                }
                webService.putContent(proxyUri, doc.OuterXml);
                return true;
            }
            catch (OSLCTeamRepositoryException e)
            {
                throw new OslcLoginFailedException(e.httpResponse.Headers[OAUTH_URL_HEADER], repoURL, targetUri);
            }
            finally
            {
                webService.setOslcVersion("1.0");
            }
        }

        /// <summary>
        /// Builds "&amp;oauth_token=..&amp;request_token_secret=..&amp;oauth_provider=.." from the
        /// query of the decoded sign-in page address, for TryRemoveBackLink and TryAddBackLink to
        /// retry with. If oauth_provider is absent it is given the value "undefined". Without a
        /// cookie the sign-in did not happen, and the result is empty.
        /// </summary>
        /// <param name="url">the sign-in page of an OslcLoginFailedException</param>
        /// <param name="cookie">the cookie the sign-in left</param>
        public static string GetOAuthTokens(string url, string cookie)
        {
            if (string.IsNullOrEmpty(url) || string.IsNullOrEmpty(cookie))
            {
                return string.Empty;
            }

            Dictionary<string, string> query = new Dictionary<string, string>();
            foreach (string pair in HttpUtility.UrlDecode(url, Encoding.UTF8).Split('?', '&'))
            {
                int equals = pair.IndexOf('=');
                if (equals > 0 && !query.ContainsKey(pair.Substring(0, equals)))
                {
                    query.Add(pair.Substring(0, equals), pair.Substring(equals + 1));
                }
            }

            StringBuilder sb = new StringBuilder();
            foreach (string key in new string[] { "oauth_token", "request_token_secret" })
            {
                if (query.ContainsKey(key))
                {
                    sb.Append(String.Format("&{0}={1}", key, Uri.EscapeDataString(query[key])));
                }
            }
            string provider;
            sb.Append(String.Format("&{0}={1}", "oauth_provider", query.TryGetValue("oauth_provider", out provider) ? Uri.EscapeDataString(provider) : "undefined"));
            return sb.ToString();
        }

        /// <summary>
        /// True for the address of the change set, e.g.
        /// ".../resource/itemOid/com.ibm.team.scm.ChangeSet/_abc", with or without a query.
        /// </summary>
        private static bool IsChangeSetUri(string uri, string changeSetItemId)
        {
            int query = uri.IndexOf('?');
            string path = query < 0 ? uri : uri.Substring(0, query);
            return path.EndsWith(CHANGE_SET_RESOURCE + changeSetItemId, StringComparison.Ordinal);
        }
    }
}
