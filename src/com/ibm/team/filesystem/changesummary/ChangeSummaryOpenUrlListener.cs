/*
 * Turns change-set links and search results into requests to open the Change Summary view. The
 * constructor hooks the listener into search double-clicks, embedded browser link clicks and
 * browser menu clicks, and registers it as a URL opener. Each entry point takes a change set id
 * from a URL or a search DTO and wraps it in ChangeSetWrapper objects. It then runs
 * OpenChangeSummaryItemHandler with the shared view provider. Two parsers exist:
 * GetParametersFromURI reads 'changeSetItemId=' and 'workspaceItemId=' query parameters, while
 * GetParametersFromURL reads the id from the itemOid path segment.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;
using com.ibm.team.filesystem.changesummary.resources;
using com.ibm.team.filesystem.changesummary.ui;
using com.ibm.team.filesystem.changesummary.handler;
using com.ibm.team.filesystem.changesummary.commands;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.search.data;
using com.ibm.team.foundation.ui.search.events;
using com.ibm.team.process.ui.events;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.common.preferences;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.filesystem.changesummary
{
    /// <summary>
    /// Decides which browser clicks reach the listener. The user preference must be on, both
    /// strings must be non-empty, and the URI must contain either the viewChangeSet action or the
    /// ChangeSet type name.
    /// </summary>
    internal class ChangeSetKeyMatcher : WebBrowserClickEventKeyMatcher
    {
        public bool Matches(string repositoryURL, string uri)
        {
            return ScmPreferences.Instance.ShowChangeSetFromWebUILinks
                && !String.IsNullOrEmpty(repositoryURL) && !String.IsNullOrEmpty(uri)
                && (uri.Contains("#action=com.ibm.team.scm.viewChangeSet") || uri.Contains("com.ibm.team.scm.ChangeSet"));
        }
    }

    public class ChangeSummaryOpenUrlListener : IOpenUrlListener
    {
        /// <summary>
        /// Parameter names read by GetParametersFromURI; when a value is taken, the one character
        /// after the name (the '=') is skipped.
        /// </summary>
        private const string CS_TOKEN = "changeSetItemId";
        private const string WS_TOKEN = "workspaceItemId";

        // URL = https://<team-server>/<context>/resource/itemOid/com.ibm.team.scm.ChangeSet/<changeSetItemId>[?query-parameters]
        private const string SCM_CS_SERVICE = "resource/itemOid/com.ibm.team.scm.ChangeSet/";
        private const string SCM_WS_TOKEN = "workspace";
        /// <summary>
        /// Every OpenChangeSummaryItemHandler this listener creates gets this provider, so all
        /// opens go to the same view provider.
        /// </summary>
        private readonly IChangeSummaryViewProvider viewProvider = null;

        /// <summary>
        /// Subscribes to the mediator sources and registers itself, and none of these are removed
        /// here. The event subscriptions therefore keep this instance reachable from the mediators.
        /// </summary>
        public ChangeSummaryOpenUrlListener(IChangeSummaryViewProvider changeSummaryViewProvider)
        {
            viewProvider = changeSummaryViewProvider;

            SearchResultsEventMediator.DefaultInstance.SearchViewItemDoubleClicked += SearchResultMouseDoubleClick;
            //hyperlink
            WebBrowserEventMediator.DefaultInstance.AddToolWinFormClickListener(this.WebBrowserChangeSetLinkClicked, new ChangeSetKeyMatcher());
            WebBrowserEventMediator.DefaultInstance.AddClickListener(this.WebBrowserChangeSetLinkClicked, new ChangeSetKeyMatcher());

            OpenUrlListenerRegistry.DefaultInstance.Register(this);

            WebBrowserEventMediator.DefaultInstance.WebBrowserMenuClickedEvent += OnMenuItemClickedInBrowser;

        }
        /// <summary>
        /// Acts only when the owner type is ChangeSummaryViewCommands and the link type is the
        /// ChangeSet type; any other menu click passes through untouched.
        /// </summary>
        private void OnMenuItemClickedInBrowser(object sender, WebBrowserMenuClickedEventArgs args)
        {
            if (args.OwnerType != null && (args.OwnerType == typeof(ChangeSummaryViewCommands))
                 && ("com.ibm.team.scm.ChangeSet".Equals(args.LinkType)))
            {
                List<ChangeSetWrapper> csWrapperLst = new List<ChangeSetWrapper>(args.Links.Length);
                foreach (string csUri in args.Links)
                {
                    string changeSetId, workspaceId;
                    // Links here are in path form, so the id is read from after
                    // 'resource/itemOid/com.ibm.team.scm.ChangeSet/'. That parser leaves
                    // workspaceId null, and links without the segment are skipped.
                    GetParametersFromURL(csUri, out changeSetId, out workspaceId);
                    if (changeSetId != null)
                    {
                        // Only the repository URL and the change set id are known, so the other
                        // fields are empty or null. This path uses the DAILY_REVIEW_ITEM context
                        // rather than CHANGE_SUMMARY_VIEW.
                        ChangeSetWrapper csWrapper = new ChangeSetWrapper(args.RepoUrl,
                            /*WorkspaceID*/workspaceId, /*Component=*/null, /*Component Name=*/"",
                            /*ChangeSetID*/changeSetId, /*ChangeSetComment=*/"",
                            /*Author ID=*/null, /*Author=*/"", /*ChangeSetDate=*/"",
                            changeSetItem: null,  context: WrapperContext.DAILY_REVIEW_ITEM,
                            workItems: null);
                        csWrapperLst.Add(csWrapper);
                    }
                }
                if (csWrapperLst.Count > 0)
                {
                    OpenChangeSummaryItemHandler csHandler = new OpenChangeSummaryItemHandler(null, viewProvider, csWrapperLst.ToArray());
                    ExecuteCommand doOpenCS = () =>
                    {
                        csHandler.ExecuteCommandExplicitly(this); 
                    };

                    // Falls back to the calling thread's dispatcher when the event carries none.
                    // BeginInvoke queues the open at the highest priority instead of running it
                    // inside this handler.
                    Dispatcher dispatcher = args.Dispatcher ?? Dispatcher.CurrentDispatcher;
                    dispatcher.BeginInvoke(DispatcherPriority.Send, doOpenCS);
                }
            }
        }       

        private delegate void ExecuteCommand();

        /// <summary>
        /// Tries the query-parameter form first. When that yields no repository URL or change set
        /// id, the href is treated as a path-form link and goes through CanOpen and the private
        /// Open overload.
        /// </summary>
        private void WebBrowserChangeSetLinkClicked(object sender, WebBrowserEventArgument e)
        {
            //if the preference is not set to show the change set then no need to do anything           
            if (!ScmPreferences.Instance.ShowChangeSetFromWebUILinks)
            {
                return;
            }

            string changeSetId, workspaceId;
            GetParametersFromURI(e.Href, out changeSetId, out workspaceId);

            if (!string.IsNullOrEmpty(e.RepositoryURL) && !string.IsNullOrEmpty(changeSetId)){
                var cs = CreateChangeSetWrapper(e.RepositoryURL, workspaceId : workspaceId , componentId : null, componentName: null,
                        changeSetId : changeSetId , changeSetComment : null, changeSetItem : null, dto : null, context: WrapperContext.CHANGE_SUMMARY_VIEW);

                OpenChangeSummaryItemHandler csHandler = new OpenChangeSummaryItemHandler(null, viewProvider, (ChangeSetWrapper[])new ChangeSetWrapper[] { cs });
                // The click's sender, not this listener, is passed as the command source.
                csHandler.ExecuteCommandExplicitly(sender);
            }
            else
            {
                if (this.CanOpen(e.Href))
                {
                    // CanOpen requires a logged-in repository that manages the href, but the
                    // repository URL passed on comes from the event.
                    this.Open(e.RepositoryURL, e.Href);
                }
            }
        }
        
        /// <summary>
        /// Example: 'x?a=1&amp;changeSetItemId=_cs1&amp;workspaceItemId=_ws1' splits into three
        /// segments. The second gives '_cs1' and the third gives '_ws1'. Scanning stops as soon as
        /// both values are non-empty, so for a repeated name the last one seen before that point
        /// wins.
        /// </summary>
        private static void GetParametersFromURI(string href, out string changeSetID, out string workspaceID)
        {
            changeSetID = null;
            workspaceID = null;
            if (string.IsNullOrEmpty(href))
            {
                return;
            }
            // in new URI, the changeset id are sent as parameters
            string[] hrefWords = href.Split('&');
            
            foreach (string word in hrefWords)
            {
                if (word.StartsWith(CS_TOKEN) && (word.Length > CS_TOKEN.Length))
                {
                    // A segment that is exactly 'changeSetItemId=' gives an empty string, which
                    // callers treat as missing.
                    changeSetID = word.Substring(CS_TOKEN.Length+1);
                }
                else if (word.StartsWith(WS_TOKEN) && (word.Length > WS_TOKEN.Length))
                {
                    workspaceID = word.Substring(WS_TOKEN.Length+1);
                }
                if (!string.IsNullOrEmpty(changeSetID) && !string.IsNullOrEmpty(workspaceID))
                {
                    return;
                }
            }
            return;
        }

        private void SearchResultMouseDoubleClick(object sender, SearchResultsEventArgument e)
        {
            DisplaySelectedItems(e.RepositoryURL, e.ObjectList);
        }

        /// <summary>
        /// Opens only search hits whose ObjectType is 'ChangeSet' and whose DTO is a
        /// ChangeSetSyncDTO. These carry component, comment, author, date and work items into the
        /// wrappers, while workspaceId stays null.
        /// </summary>
        private void DisplaySelectedItems(string rURL, IEnumerable<ISearchResultObject> items)
        {
            try
            {
                List<string> changeSetItemIds = new List<string>();
                List<ChangeSetWrapper> changeSetWrapperLst = new List<ChangeSetWrapper>();
                if (items != null)
                {
                    foreach (ISearchResultObject item in items)
                    {
                        if (item.ObjectType.Equals("ChangeSet"))
                        {
                            ChangeSetSyncDTO changeSetSyncDto = item.DTO as ChangeSetSyncDTO;
                            if (changeSetSyncDto != null)
                            {
                                changeSetItemIds.Add(changeSetSyncDto.ChangeSetItemId);
                                ChangeSetWrapper changeSetWrapper = CreateChangeSetWrapper(rURL, workspaceId : null, componentId : changeSetSyncDto.ComponentItemId,
                                    componentName: changeSetSyncDto.ComponentName, changeSetId: changeSetSyncDto.ChangeSetItemId,
                                    changeSetComment: changeSetSyncDto.ChangeSetComment, changeSetItem: null,
                                    dto: changeSetSyncDto, context: WrapperContext.CHANGE_SUMMARY_VIEW);
                                changeSetWrapperLst.Add(changeSetWrapper);
                            }
                        }
                    }
                }
                // All matching hits open together in one handler call. With no hits, or with a
                // null repository URL, nothing happens.
                if (changeSetWrapperLst.Count > 0 && rURL != null)
                {
                    ChangeSetWrapper[] wrapperList = changeSetWrapperLst.ToArray();
                    OpenChangeSummaryItemHandler changeSummaryViewHandler = new OpenChangeSummaryItemHandler(null, viewProvider, wrapperList);
                    changeSummaryViewHandler.ExecuteCommandExplicitly(this);
                }
                return;
            }
            catch (Exception e)
            {
                // Any exception while building or opening is traced at Warning level and does not
                // propagate to the search event's raiser.
                RTCTrace.Msg(TraceLevel.Warning, "Exception while opening changeSets :" + e);
            }
        }


        /// <summary>
        /// Returns null unless both the repository URI and the change set id are non-empty. Without
        /// a DTO, the wrapper gets a null author id, an empty author name and date, and an empty
        /// work item list. With a DTO, each WorkItemSyncDTO's Label, Id and WorkItemItemId are
        /// copied into a WorkItemDataInChangeset.
        /// </summary>
        private ChangeSetWrapper CreateChangeSetWrapper(string repositoryUri, string workspaceId,
            string componentId, string componentName,
            string changeSetId, string changeSetComment,
            ChangeSet changeSetItem, ChangeSetSyncDTO dto, WrapperContext context)
        {
            if (!string.IsNullOrEmpty(repositoryUri) && !string.IsNullOrEmpty(changeSetId))
            {
                List<WorkItemDataInChangeset> workItems = new List<WorkItemDataInChangeset>();
                string authorContributorItemId = null;
                string authorContributorName = string.Empty;
                string lastChangeFormattedDate = string.Empty;
                // Casting to Object makes this a reference null check, bypassing any == operator
                // the DTO type may define.
                if (((Object)dto) != null)
                {
                    if (dto.WorkItems != null && dto.WorkItems.Length > 0)
                    {
                        foreach (WorkItemSyncDTO item in dto.WorkItems)
                        {
                            WorkItemDataInChangeset wId = new WorkItemDataInChangeset();
                            wId.Summary = item.Label;
                            wId.Id = item.Id;
                            wId.WorkItemItemId = item.WorkItemItemId;
                            workItems.Add(wId);
                        }
                    }
                    authorContributorItemId = dto.AuthorContributorItemId;
                    authorContributorName = dto.AuthorContributorName;
                    lastChangeFormattedDate = dto.LastChangeFormattedDate;
                }
                return new ChangeSetWrapper(repositoryUri, workspaceId, componentId, componentName,
                        changeSetId, changeSetComment,
                        authorContributorItemId, authorContributorName, lastChangeFormattedDate,
                        changeSetItem, context, workItems);
            }
            return null;
        }

        /// <summary>
        /// True only when the URL belongs to a managed, logged-in repository and begins with that
        /// repository's base URL followed by the ChangeSet itemOid path.
        /// </summary>
        public bool CanOpen(string url)
        {
            ITeamRepository repo = GetConnectedRepositoryForUri(url);
            return DoesMatch(repo, url);
        }

        private static ITeamRepository GetConnectedRepositoryForUri(string uri)
        {
            ITeamRepository teamRepository;
            // The repository counts only if the platform claims the artifact, hands back a
            // non-null repository, and that repository is logged in; in every other case callers
            // get null.
            bool foundRepo = TeamPlatform.GetTeamRepositoryClient().DoesArtifactBelongToaManagedRepository(uri, out teamRepository);
            if (foundRepo && (teamRepository != null) && (teamRepository.State == TeamRepositoryState.LOGGED_IN))
            {
                return teamRepository;
            }
            return null;
        }

        private static bool DoesMatch(ITeamRepository repo, string url)
        {
            // repo must be non-null before GetRepoURL runs, because GetRepoURL reads the
            // repository's connection and server info.
            return (repo != null) && url.StartsWith(GetRepoURL(repo, url) + SCM_CS_SERVICE) && repo.State == TeamRepositoryState.LOGGED_IN;
        }

        /// <summary>
        /// Uses the server's public URI when the URL starts with it, otherwise the connection URI,
        /// and makes sure the result ends in '/'. For example, a connection URI ending in '/ccm'
        /// becomes '.../ccm/', so DoesMatch requires the URL to continue with
        /// 'resource/itemOid/com.ibm.team.scm.ChangeSet/'.
        /// </summary>
        private static string GetRepoURL(ITeamRepository repo, string url)
        {
            string repoUrl = repo.ConnectionInfo.RepositoryURI;
            if (url.StartsWith(repo.ServerInfo.PublicUri))
            {
                repoUrl = repo.ServerInfo.PublicUri;
            }
            if (!repoUrl.EndsWith("/"))
            {
                repoUrl += "/";
            }
            return repoUrl;
        }

        /// <summary>
        /// Returns false without parsing when no logged-in repository manages the URL. The
        /// repository's connection URI is passed on even when the link matched its public URI.
        /// </summary>
        public bool Open(DependencyObject dependencyObject, string url)
        {
            // Ignore dependency object and open change set url
            ITeamRepository repo = GetConnectedRepositoryForUri(url);
            if (repo != null)
            {
                return Open(repo.ConnectionInfo.RepositoryURI, url);
            }
            return false;
        }

        /// <summary>
        /// Returns true only when a change set id was parsed and the handler ran without throwing.
        /// Exceptions are traced at Warning level and reported as false.
        /// </summary>
        private bool Open(string rUrl, string url)
        {
            string changeSetId, workspaceId;
            GetParametersFromURL(url, out changeSetId, out workspaceId);
            try
            {
                if (!string.IsNullOrEmpty(changeSetId))
                {
                    ChangeSetWrapper changeSetWrapper = CreateChangeSetWrapper(rUrl, workspaceId : workspaceId, componentId : null, componentName: null,
                        changeSetId: changeSetId, changeSetComment: null, changeSetItem : null,
                        dto: null, context: WrapperContext.CHANGE_SUMMARY_VIEW);

                    OpenChangeSummaryItemHandler view = new OpenChangeSummaryItemHandler(null,
                            viewProvider, (ChangeSetWrapper[])new ChangeSetWrapper[1] { changeSetWrapper });
                    view.ExecuteCommandExplicitly(this);
                    return true;
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, "Exception while opening changeSets :" + e);
            }
            return false;
        }

        /// <summary>
        /// Example: '.../resource/itemOid/com.ibm.team.scm.ChangeSet/_cs1?x=1' gives '_cs1', the
        /// text between the path segment and the first '?'. Without a '?', the rest of the string
        /// is taken. workspaceID is only ever set to null here, and a URL without the segment
        /// leaves changeSetID null.
        /// </summary>
        private static void GetParametersFromURL(string url, out string changeSetID, out string workspaceID)
        {
            changeSetID = null;
            workspaceID = null;
            if (string.IsNullOrEmpty(url))
            {
                return;
            }
            int index = url.IndexOf(SCM_CS_SERVICE);
            int end = url.IndexOf("?");
            if (index != -1 && end != -1)
            {
                int length = (end - (index + SCM_CS_SERVICE.Length));
                changeSetID = url.Substring(index + SCM_CS_SERVICE.Length, length);
                return;
            }
            else if (end == -1 && index != -1 && url.Length > index)
            {
                changeSetID = url.Substring(index + SCM_CS_SERVICE.Length);
            }
        }
    }

}
