// Stand-in for the team repository server, for tests and the example: a change management server
// (OSLC) that the repository reaches through its proxy, with the OAuth sign-in it may ask for.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;

namespace RepositoryServerStub
{
    /// <summary>
    /// The change requests of a change management server, each with its back links to the change
    /// sets that implement it, and the repository's proxy to them:
    /// <list type="bullet">
    /// <item><c>GET proxy?uri=&lt;change request&gt;</c>: its RDF/XML, an <c>oslc_cm:ChangeRequest</c>
    /// with <c>dcterms:title</c> and one <c>oslc_cm:tracksChangeSet rdf:resource</c> per back link;</item>
    /// <item><c>PUT proxy?uri=&lt;change request&gt;</c> with such a document: its back links become
    /// the document's.</item>
    /// </list>
    /// The change requests' addresses are <c>&lt;root&gt;/oslc/changeRequests/&lt;n&gt;</c>; any
    /// other gives 404. While <see cref="RequireOAuth"/> is set and the proxy has no access yet, it
    /// answers 401 with <c>X-jazz-web-oauth-url</c>, the sign-in page
    /// <c>&lt;root&gt;/oauth/authorize?oauth_token=T&amp;request_token_secret=S&amp;oauth_provider=P</c>.
    /// A signed-in user's GET of that page authorizes the token; the first proxy request that
    /// carries the authorized <c>oauth_token</c> and <c>request_token_secret</c> gives the proxy the
    /// access for good.
    /// </summary>
    public sealed class ChangeRequestServices
    {
        public const string OAuthUrlHeader = "X-jazz-web-oauth-url";
        private const string Rdf = "http://www.w3.org/1999/02/22-rdf-syntax-ns#";
        private const string DcTerms = "http://purl.org/dc/terms/";
        private const string OslcCm = "http://open-services.net/ns/cm#";

        private readonly RepositoryServer server;
        private readonly object sync = new object();
        private readonly Dictionary<string, KeyValuePair<string, List<string>>> changeRequests = new Dictionary<string, KeyValuePair<string, List<string>>>(StringComparer.Ordinal);
        private readonly string requestToken = RepositoryData.NewId();
        private readonly string requestTokenSecret = RepositoryData.NewId();
        private bool tokenAuthorized;
        private bool accessGranted;

        internal ChangeRequestServices(RepositoryServer server, ResourceRegistry resources)
        {
            this.server = server;
            resources.Add("GET", "proxy", Proxy);
            resources.Add("PUT", "proxy", Proxy);
            resources.Add("GET", "oauth/authorize", call =>
            {
                lock (sync)
                {
                    tokenAuthorized |= call.Get("oauth_token") == requestToken;
                }
                return ResourceReply.Bytes("text/html; charset=utf-8", Encoding.UTF8.GetBytes("<html><body>Signed in.</body></html>"));
            });
        }

        /// <summary>Whether the proxy needs an OAuth sign-in before it reaches the change requests.</summary>
        public bool RequireOAuth { get; set; }

        /// <summary>
        /// Adds a change request with back links to these addresses (of change sets); returns its
        /// address. The server must be running.
        /// </summary>
        public string Add(string title, params string[] backLinks)
        {
            lock (sync)
            {
                string uri = server.RootUri + "/oslc/changeRequests/" + (changeRequests.Count + 1);
                changeRequests.Add(uri, new KeyValuePair<string, List<string>>(title, backLinks.ToList()));
                return uri;
            }
        }

        /// <summary>The addresses the change request links back to.</summary>
        public IList<string> BackLinks(string changeRequestUri)
        {
            lock (sync)
            {
                return Require(changeRequestUri).Value.ToList();
            }
        }

        private ResourceReply Proxy(ResourceCall call)
        {
            lock (sync)
            {
                if (RequireOAuth && !accessGranted)
                {
                    accessGranted = tokenAuthorized && call.Get("oauth_token") == requestToken && call.Get("request_token_secret") == requestTokenSecret;
                    if (!accessGranted)
                    {
                        ResourceReply signIn = ResourceReply.Json(Wire.Fault("The change management server wants an OAuth sign-in.", ServiceFault.TeamRepositoryClass, string.Empty, null));
                        signIn.StatusCode = 401;
                        signIn.Headers.Add(OAuthUrlHeader, server.RootUri + "/oauth/authorize?oauth_token=" + requestToken
                            + "&request_token_secret=" + requestTokenSecret + "&oauth_provider=" + Uri.EscapeDataString(server.RootUri + "/oslc"));
                        return signIn;
                    }
                }

                string uri = call.Require("uri");
                KeyValuePair<string, List<string>> changeRequest = Require(uri);
                if (call.HttpMethod == "PUT")
                {
                    XmlDocument doc = new XmlDocument { XmlResolver = null };
                    doc.LoadXml(call.Body ?? string.Empty);
                    changeRequest.Value.Clear();
                    foreach (XmlElement link in doc.GetElementsByTagName("tracksChangeSet", OslcCm))
                        changeRequest.Value.Add(link.GetAttribute("resource", Rdf));
                    return ResourceReply.Empty();
                }
                return ResourceReply.Bytes("application/rdf+xml; charset=utf-8", Encoding.UTF8.GetBytes(Document(uri, changeRequest)));
            }
        }

        private KeyValuePair<string, List<string>> Require(string uri)
        {
            KeyValuePair<string, List<string>> changeRequest;
            if (uri == null || !changeRequests.TryGetValue(uri, out changeRequest))
                throw ServiceFault.ItemNotFound("ChangeRequest", uri);
            return changeRequest;
        }

        private static string Document(string uri, KeyValuePair<string, List<string>> changeRequest)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("rdf", "RDF", Rdf);
            doc.AppendChild(root);
            XmlElement resource = doc.CreateElement("oslc_cm", "ChangeRequest", OslcCm);
            root.AppendChild(resource);
            resource.SetAttribute("about", Rdf, uri);
            XmlElement title = doc.CreateElement("dcterms", "title", DcTerms);
            title.InnerText = changeRequest.Key;
            resource.AppendChild(title);
            foreach (string backLink in changeRequest.Value)
            {
                XmlElement link = doc.CreateElement("oslc_cm", "tracksChangeSet", OslcCm);
                resource.AppendChild(link);
                link.SetAttribute("resource", Rdf, backLink);
            }
            return doc.OuterXml;
        }
    }
}
