/*
 * Opens change sets in the change set explorer from three entry points: clicked links in an
 * embedded web UI, double-clicked search results, and repository URLs handed to CanOpen and Open.
 * Each path extracts a change set item ID and, where present, a workspace ID, then passes them to
 * BaseHandler.ShowChangeSets together with the explorer view from the injected provider. URL
 * handling first resolves a managed, connected repository and requires the URL to start with that
 * repository's base plus the change set resource path. ChangeSetKeyMatcher recognises web UI links
 * for the change set action when the matching preference is on.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.filesystem.changeset.handler;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.ui.search.data;
using com.ibm.team.process.ui.events;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common.preferences;
using com.ibm.team.foundation.ui;

using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.ui.search.events;

namespace com.ibm.team.filesystem.changeset.ui
{
    class ChangeSetKeyMatcher : WebBrowserClickEventKeyMatcher
    {
        private const String CHANGESET_WEB_URI_KEY = "#action=com.ibm.team.scm.viewChangeSet";

        /// <summary>
        /// True only when the web UI link preference is on, both strings are non-empty, and the URI
        /// begins with the change set action fragment; the repository URL is not inspected beyond
        /// being non-empty.
        /// </summary>
        public bool Matches(string repositoryURL, string uri)
        {
            return ScmPreferences.Instance.ShowChangeSetFromWebUILinks &&
                !String.IsNullOrEmpty(repositoryURL) &&
                !String.IsNullOrEmpty(uri) &&
                uri.StartsWith(CHANGESET_WEB_URI_KEY);
        }
    }
    
	public class ChangeSetDisplay : com.ibm.team.foundation.ui.IOpenUrlListener 
    {
        /// <summary>
        /// Query keys for web UI links, followed by the path prefix and query key for repository
        /// resource URLs. Each value is read by skipping its key plus one separator character.
        /// </summary>
        private const string CS_TOKEN = "changeSetItemId";
		private const string WS_TOKEN = "workspaceItemId";
		private const string SCM_CS_SERVICE = "resource/itemOid/com.ibm.team.scm.ChangeSet/";
		private const string SCM_WS_TOKEN = "workspace";

        /// <summary>
        /// Supplies the explorer view each time a change set is shown, rather than once at
        /// construction.
        /// </summary>
        readonly IChangeSetExplorerViewProvider viewProvider;

        public ChangeSetDisplay(IChangeSetExplorerViewProvider changeSetExplorerViewProvider)
        {
            this.viewProvider = changeSetExplorerViewProvider;            
        }
        
        /// <summary>
        /// Does nothing when the preference is off. It needs both a repository URL and a change set
        /// ID, while the workspace ID may be null.
        /// </summary>
        private void WebBrowserChangeSetLinkClicked(object sender, WebBrowserEventArgument e)
        {
            if (!ScmPreferences.Instance.ShowChangeSetFromWebUILinks)
            {
                return;
            }

            string cs, ws;
            GetParametersFromURI(e.Href, out cs, out ws);
            
            if (!String.IsNullOrEmpty(e.RepositoryURL) && !String.IsNullOrEmpty(cs))
            {
                BaseHandler.ShowChangeSets(e.RepositoryURL, ws, new String[] { cs }, viewProvider.GetChangeSetExplorerView(), SCM_WS_TOKEN);
            }
        }

        /// <summary>
        /// Splits the link on '&amp;' and reads the text after each key and one more character. For
        /// '#action=com.ibm.team.scm.viewChangeSet&amp;changeSetItemId=_c&amp;workspaceItemId=_w'
        /// it yields '_c' and '_w'. The loop stops once both are found, and a bare key with nothing
        /// after it is skipped.
        /// </summary>
        private static void GetParametersFromURI(string href, out string changeSetID, out string workspaceID)
        {
            changeSetID = null;
            workspaceID = null;
            if (String.IsNullOrEmpty(href))
            {
                return;
            }

            string[] parms = href.Split('&');
            foreach (string parm in parms)
            {
                if (parm.StartsWith(ChangeSetDisplay.CS_TOKEN) &&
                    parm.Length > ChangeSetDisplay.CS_TOKEN.Length)
                {
                    changeSetID = parm.Substring(ChangeSetDisplay.CS_TOKEN.Length + 1);
                }
                else if (parm.StartsWith(ChangeSetDisplay.WS_TOKEN) &&
                    parm.Length > ChangeSetDisplay.WS_TOKEN.Length)
                {
                    workspaceID = parm.Substring(ChangeSetDisplay.WS_TOKEN.Length + 1);
                }
                if (!String.IsNullOrEmpty(changeSetID) && !String.IsNullOrEmpty(workspaceID))
                {
                    break;
                }
            }
        }
		
  		private void SearchResultMouseDoubleClick(object sender, SearchResultsEventArgument e)
		{
			this.DisplaySelectedItems(e.RepositoryURL, e.ObjectList);
		}

		/// <summary>
		/// Collects IDs only from results whose ObjectType is 'ChangeSet' and whose DTO is a
		/// ChangeSetSyncDTO, then shows them all in one call without a workspace. A null list, no
		/// matching items or a null repository URL shows nothing, and any exception is traced as a
		/// warning instead of propagating.
		/// </summary>
		private void DisplaySelectedItems(string rURL, IEnumerable<ISearchResultObject> items)
		{
            try
            {
                List<string> selectedItems = new List<string>();
                if (null != items)
                {
                    foreach (ISearchResultObject result in items)
                    {
                        if (result.ObjectType.Equals("ChangeSet"))
                        {
                            ChangeSetSyncDTO CSobjDTO = result.DTO as ChangeSetSyncDTO;
                            if (null != CSobjDTO)
                            {
                                selectedItems.Add(CSobjDTO.ChangeSetItemId);
                            }
                        }
                    }
                }

                if (selectedItems.Count > 0 && null != rURL)
                {
                    BaseHandler.ShowChangeSets(rURL, null, selectedItems.ToArray(), viewProvider.GetChangeSetExplorerView(), SCM_WS_TOKEN);
                }
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(TraceLevel.Warning, "Exception while opening changeSets :" + ex);
            }
		}

        /// <summary>
        /// True when the URL belongs to a managed, connected repository and begins with that
        /// repository's change set resource prefix.
        /// </summary>
        public bool CanOpen(string url)
        {
            ITeamRepository repo = GetConnectedRepositoryForUri(url);
            return DoesMatch(repo, url);
        }

        /// <summary>
        /// Returns the repository only if the platform reports the URI as belonging to a managed
        /// repository and that repository is connected; otherwise returns null.
        /// </summary>
        static ITeamRepository GetConnectedRepositoryForUri(string uri)
        {
            ITeamRepository repo;
            if (TeamPlatform.GetTeamRepositoryClient().DoesArtifactBelongToaManagedRepository(uri, out repo) &&
                repo != null &&
                repo.State == TeamRepositoryState.CONNECTED)
            {
                return repo;
            }
            return null;
        }

        static bool DoesMatch(ITeamRepository repo, string url)
        {
            return 
                repo != null &&
                url.StartsWith(GetRepoURL(repo, url) + SCM_CS_SERVICE) &&
                repo.State == TeamRepositoryState.CONNECTED;
        }

        /// <summary>
        /// Picks the base the URL was built from: the public URI when the URL starts with it,
        /// otherwise the connection URI, in both cases ending in '/'. With a public URI 'P', the
        /// prefix DoesMatch checks is 'P/resource/itemOid/com.ibm.team.scm.ChangeSet/'.
        /// </summary>
        private static string GetRepoURL(ITeamRepository repo, string url)
        {
            string uri = repo.ConnectionInfo.RepositoryURI;
            
            if (url.StartsWith(repo.ServerInfo.PublicUri))
            {
                uri = repo.ServerInfo.PublicUri;
            }

            if (!uri.EndsWith("/"))
            {
                uri += "/";
            }
            return uri;
        }

        public bool Open(DependencyObject dependencyObject, string url)
        {
            ITeamRepository repo = GetConnectedRepositoryForUri(url);
            // Opens against the connection URI even when the URL used the public URI; returns
            // false when no connected repository matches.
            return null != repo && Open(repo.ConnectionInfo.RepositoryURI, url);
        }

        /// <summary>
        /// True only when a change set ID was parsed and ShowChangeSets returned without throwing;
        /// exceptions are traced and reported as false.
        /// </summary>
        private bool Open(string rUrl, string url)
        {
            String cs, ws;
            GetParametersFromURL(url, out cs, out ws);

            try
            {
                if (!String.IsNullOrEmpty(cs))
                {
                    BaseHandler.ShowChangeSets(rUrl, ws, new String[] { cs }, viewProvider.GetChangeSetExplorerView(), SCM_WS_TOKEN);
                    return true;
                }
            }
			catch (Exception ex)
			{
				RTCTrace.Msg(TraceLevel.Warning, "Exception while opening changeSets :" + ex);
			}
            return false;
        }

        /// <summary>
        /// Reads the change set ID from the path and the workspace ID from the query. For
        /// '.../com.ibm.team.scm.ChangeSet/_c?workspace=_w', the ID '_c' is the text between the
        /// service prefix and '?', and the query gives '_w'. Without '?', everything after the
        /// prefix is the ID and no workspace is looked for.
        /// </summary>
        private static void GetParametersFromURL(String url, out String changeSetID, out String workspaceID)
        {
            changeSetID = null;
            workspaceID = null;
            if (String.IsNullOrEmpty(url))
            {
                return;
            }
            
            int csppos = url.IndexOf(SCM_CS_SERVICE);
            int pos = url.IndexOf("?");
            
            if (csppos != -1 && pos != -1)
            {
                // Length of the ID segment: the '?' position minus the index just past the prefix.
                int searchpos = pos - (csppos + SCM_CS_SERVICE.Length);
                changeSetID = url.Substring(csppos + SCM_CS_SERVICE.Length, searchpos);
            }
            else if (pos == -1 && csppos != -1 && url.Length > csppos)
            {
                changeSetID = url.Substring(csppos + SCM_CS_SERVICE.Length); // no additional parms
                return;
            }
            // Without '?', the whole URL is scanned for the workspace key.
            string[] parms = (pos != -1 ? url.Substring(pos + 1) : url).Split('&');
            foreach (string parm in parms)
            {
                if (parm.StartsWith(ChangeSetDisplay.SCM_WS_TOKEN) &&
                    parm.Length > ChangeSetDisplay.SCM_WS_TOKEN.Length)
                {
                    workspaceID = parm.Substring(ChangeSetDisplay.SCM_WS_TOKEN.Length + 1);
                }

                if (!String.IsNullOrEmpty(workspaceID))
                {
                    break;
                }
            }
        }
	}
}
