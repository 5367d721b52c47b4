/*
 * Opens repository URLs for workspaces, snapshots, graphical baseline views and file items in the
 * matching rich client view. CanOpen and Open both first resolve a connected repository for the
 * URL. They then classify the URL by whether it starts with the repository root plus a service
 * path segment, tested in a fixed order: workspace, snapshot, graphical baseline, file item. The
 * first three openers fetch data through an operation runner behind a progress dialog, and their
 * completion callbacks open an editor or fall back to the web UI when the fetch returned nothing
 * or failed. File item URLs are parsed into a parameter dictionary and routed to a remote file
 * browser or a compare editor, depending on their beforeState and afterState query parameters.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using com.ibm.team.filesystem;
using com.ibm.team.filesystem.ui;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.process.ui;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.ui.graphicalbaseline;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.rest.dto;
using com.ibm.team.foundation.ui;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.scm.client;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;

namespace com.ibm.team.scm.ui.handlers
{
    class ScmUrlOpenHandler : IOpenUrlListener
    {
        /// <summary>
        /// True only when a connected repository owns the URL and the URL matches one of the four
        /// prefixes; a null repository makes every Is*Url check false, so unmanaged or disconnected
        /// URLs yield false.
        /// </summary>
        public bool CanOpen(string url)
        {
            ITeamRepository repo = GetConnectedRepositoryForUri(url);
            return IsWorkspaceUrl(repo, url) || IsSnapshotUrl(repo, url) || IsGraphicalBaselineUrl(repo, url) || IsFileItemUrl(repo, url);
        }


        /// <summary>
        /// Returns the repository only when the client reports the URI as belonging to a managed
        /// repository and that repository is CONNECTED; otherwise null, which every caller treats
        /// as "cannot open".
        /// </summary>
        private static ITeamRepository GetConnectedRepositoryForUri(string uri)
        {
            ITeamRepository repository;
            if (TeamPlatform.GetTeamRepositoryClient().DoesArtifactBelongToaManagedRepository(uri, out repository) && repository != null)
            {
                if (repository.State == TeamRepositoryState.CONNECTED)
                {
                    return repository;
                }
            }
            return null;
        }

        /// <summary>
        /// The dependency object is ignored; a null repository short-circuits to false before any
        /// dispatch.
        /// </summary>
        public bool Open(DependencyObject dependencyObject, string url)
        {
            ITeamRepository repo = GetConnectedRepositoryForUri(url);
            return repo != null && Open(repo, url);
        }

        /// <summary>
        /// Returns true as soon as an open has been started, not when the view actually appears;
        /// false only when no prefix matches.
        /// </summary>
        public bool Open(ITeamRepository repo, string url)
        {
            if (IsWorkspaceUrl(repo, url))
            {
                return OpenWorkspace(url);
            }
            else if (IsSnapshotUrl(repo, url))
            {
                return OpenSnapshot(url);
            }
            else if (IsGraphicalBaselineUrl(repo, url))
            {
                return OpenGraphicalBaseline(repo, url);
            }
            else if (IsFileItemUrl(repo, url))
            {
                return OpenFileItem(url);
            }

            return false;
        }

        /// <summary>
        /// Unlike IsWorkspaceUrl, this also requires the repository to be in the CONNECTED state.
        /// </summary>
        private static bool DoesMatch(ITeamRepository repo, string url)
        {
            return repo.State == TeamRepositoryState.CONNECTED && IsWorkspaceUrl(repo, url);
        }

        private static bool IsWorkspaceUrl(ITeamRepository repo, string url)
        {
            // The null and empty checks run first so GetRepoURL, which calls url.StartsWith, is
            // never reached with a null URL.
            return repo != null && !String.IsNullOrEmpty(url) && url.StartsWith(GetRepoURL(repo, url) + SCM_WS_SERVICE);
        }

        private static bool IsSnapshotUrl(ITeamRepository repo, string url)
        {
            return repo != null && !String.IsNullOrEmpty(url) && url.StartsWith(GetRepoURL(repo, url) + SCM_SS_SERVICE);
        }

        private static bool IsGraphicalBaselineUrl(ITeamRepository repo, string url)
        {
            // This prefix is a bare path segment with no item type, so the URL must start with the
            // root followed directly by ShowGraphicalBaselines.
            return repo != null && !String.IsNullOrEmpty(url) && url.StartsWith(GetRepoURL(repo, url) + SCM_GB_SERVICE);
        }

        private static bool IsFileItemUrl(ITeamRepository repo, string url)
        {
            return repo != null && !String.IsNullOrEmpty(url) && url.StartsWith(GetRepoURL(repo, url) + SCM_FI_SERVICE);
        }

        /// <summary>
        /// Prefers the server's public URI when the URL is written with it, else the connection
        /// URI, and always ends the result with a slash. The service segments have no leading
        /// slash, so a root of ".../ccm" becomes ".../ccm/" before concatenation.
        /// </summary>
        private static string GetRepoURL(ITeamRepository repo, string url)
        {
            string prefix = repo.ConnectionInfo.RepositoryURI;

            if (url.StartsWith(repo.ServerInfo.PublicUri))
            {
                prefix = repo.ServerInfo.PublicUri;
            }

            if (!prefix.EndsWith("/"))
            {
                prefix += "/";
            }

            return prefix;
        }

        private static bool OpenWorkspace(string url)
        {
            IProgressViewer progressViewer = new ProgressMonitorDialog(null, ScmUIResources.FETCHING);
            // The runner calls WorkerGetWorkspace with the URL and passes its result, cancel flag
            // and any exception to WorkerOpenWorkspace; this method returns true without waiting
            // for either.
            OperationRunner<string, WorkspaceWrapper> runner = new OperationRunner<string, WorkspaceWrapper>(progressViewer);
            runner.Run(WorkerGetWorkspace, url, WorkerOpenWorkspace);

            return true;
        }

        private static WorkspaceWrapper WorkerGetWorkspace(string url, IProgressMonitor monitor)
        {
            // Progress budget is 100 units: 25 after the repository lookup and 50 handed to the
            // fetch; Done in the finally block closes the monitor on every path, including
            // exceptions.
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUIResources.FETCHING, 100);
            try
            {
                // The worker receives only the URL, so the repository is resolved again here; null
                // when it is no longer connected, which leads to a null result.
                ITeamRepository repo = ScmUrlOpenHandler.GetConnectedRepositoryForUri(url);
                if (repo != null)
                {
                    monitor.Worked(25);

                    // The item id is all text after the workspace segment, e.g.
                    // ".../com.ibm.team.scm.Workspace/_abc" gives "_abc".
                    string itemId = url.Substring(url.IndexOf(SCM_WS_SERVICE) + SCM_WS_SERVICE.Length);
                    WorkspaceDTO wsDTO = ScmClient.DefaultInstance.GetWorkspace(repo, itemId, new SubProgressMonitor(monitor, 50));

                    if (wsDTO != null)
                    {
                        return new WorkspaceWrapper(repo.ConnectionInfo.RepositoryURI, itemId, wsDTO.Workspace.Name, wsDTO.Workspace, wsDTO, wsDTO.Workspace.Stream);
                    }
                }
                return null;
            }
            finally
            {
                monitor.Done();
            }
        }

        private static void WorkerOpenWorkspace(string wsUrl, WorkspaceWrapper wrapper, bool isCanceled, Exception exception)
        {
            // A cancelled run does nothing; a null wrapper or any exception hands the URL to the
            // web UI instead.
            if (isCanceled) return;
            if (wrapper == null || exception != null)
            {
                OpenInWebUI(wsUrl);
            }
            else
            {
                OpenWorkspaceCommandHandler handler = new OpenWorkspaceCommandHandler(wrapper, null);
                handler.ExecuteCommandExplicitly(wrapper);
            }
        }

        private static bool OpenSnapshot(string url)
        {
            IProgressViewer progressViewer = new ProgressMonitorDialog(null, ScmUIResources.FETCHING);
            OperationRunner<string, ScmSnapshot> runner = new OperationRunner<string, ScmSnapshot>(progressViewer);
            runner.Run(WorkerGetSnapshot, url, WorkerOpenSnapshot);

            return true;
        }

        private static ScmSnapshot WorkerGetSnapshot(string url, IProgressMonitor monitor)
        {
            // The snapshot id is the text after the BaselineSet segment; a missing repository
            // yields null and so the web UI fallback.
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUIResources.FETCHING, 100);
            try
            {
                ITeamRepository repository = GetConnectedRepositoryForUri(url);
                monitor.Worked(20);

                if (repository != null)
                {
                    monitor.Worked(25);

                    string itemId = url.Substring(url.IndexOf(SCM_SS_SERVICE) + SCM_SS_SERVICE.Length);
                    ScmSnapshot snapshotDTO = ScmClient.DefaultInstance.GetSnapshot(repository, itemId, new SubProgressMonitor(monitor, 70));

                    return snapshotDTO;
                }

                return null;
            }
            finally
            {
                monitor.Done();
            }
        }

        private static void WorkerOpenSnapshot(string url, ScmSnapshot dto, bool isCanceled, Exception exception)
        {
            if (isCanceled) return;
            if (dto == null || exception != null)
            {
                OpenInWebUI(url);
            }
            else
            {
                // Everything before the BaselineSet segment, which keeps the root's trailing
                // slash, e.g. "<root>/resource/itemOid/com.ibm.team.scm.BaselineSet/x" gives
                // "<root>/".
                string repoUrl = url.Substring(0, url.IndexOf(SCM_SS_SERVICE));
                // The owner wrapper is built from the snapshot's owner id, name and stream only;
                // the workspace object and DTO are passed as null.
                WorkspaceWrapper wsWrapper = new WorkspaceWrapper(repoUrl, dto.Owner.ItemId, dto.Owner.Name, null, null, dto.Owner.Stream);

                SnapshotWrapper snapshotwrapper = new SnapshotWrapper(repoUrl, wsWrapper, dto);
                CommandHandler cmdHandler = new OpenSnapshotCommandHandler(snapshotwrapper, null);
                // The handler already holds the snapshot wrapper, so the command runs with a null
                // parameter.
                cmdHandler.ExecuteCommandExplicitly(null);
            }
        }

        private static bool OpenGraphicalBaseline(ITeamRepository repository, string url)
        {
            // Component and context ids are parsed from the URL before the runner starts, so the
            // worker delegate only captures the component id.
            string componentId = GraphicalBaselineUtil.GetComponentId(url);
            string[] contextIds = GraphicalBaselineUtil.GetContextIds(url);

            IProgressViewer progressViewer = new ProgressMonitorDialog(null, ScmUIResources.FETCHING);
            OperationRunner<object, ScmComponent2List> runner = new OperationRunner<object, ScmComponent2List>(progressViewer);

            runner.Run(delegate(object obj, IProgressMonitor monitor)
            {
                // The lookup takes an id array, so the single component id is wrapped in a
                // one-element list.
                List<string> idList = new List<string>();
                idList.Add(componentId);

                ScmComponent2List scmComponent2List = ScmClient.DefaultInstance.GetComponentsByIds(repository, idList.ToArray(), new SubProgressMonitor(monitor, 70));
                return scmComponent2List;
            }, url, delegate(object obj, ScmComponent2List dto, bool isCanceled, Exception exception)
            {
                if (isCanceled) return;
                // A missing, empty or failed lookup opens the web UI; otherwise only the first
                // returned component drives the graphical baseline view.
                if (dto == null || dto.Components == null || dto.Components.Length == 0 || exception != null)
                {
                    OpenInWebUI(url);
                }
                else
                {
                    GraphicalBaselineCommandHandler cmdHandler = new GraphicalBaselineCommandHandler(dto.Components[0].Name, dto.Components[0].ItemId, url);
                    cmdHandler.ExecuteCommandExplicitly(null);
                    return;
                }
            });

            return true;
        }

        private static bool OpenFileItem(string url)
        {
            // The repository and FileItem keys are always present because extractParameters adds
            // them unconditionally, so those two indexers cannot miss; the optional keys are
            // checked with ContainsKey.
            Dictionary<string, string> parameters = extractParameters(url, SCM_FI_SERVICE);

            string repository = parameters[REPOSITORY];
            string fileItem = parameters[SCM_FI_SERVICE];
            string fileItemState = parameters.ContainsKey(SCM_FI_SERVICE + STATE_ID) ? parameters[SCM_FI_SERVICE + STATE_ID] : null;
            string path = parameters.ContainsKey(PATH) ? parameters[PATH] : null;

            string beforeState = parameters.ContainsKey(BEFORE_STATE) ? parameters[BEFORE_STATE] : null;
            string afterState = parameters.ContainsKey(AFTER_STATE) ? parameters[AFTER_STATE] : null;

            // The two conditions are exact opposites, so every URL takes one branch: browse when
            // neither state is given, compare when at least one is.
            if (String.IsNullOrEmpty(beforeState) && String.IsNullOrEmpty(afterState))
            {
                // This is a File Browse URL
                if (!String.IsNullOrEmpty(fileItem) && !String.IsNullOrEmpty(fileItemState))
                {
                    string contextWS = parameters.ContainsKey(CONTEXT_WS) ? parameters[CONTEXT_WS] : null;
                    string contextComp = parameters.ContainsKey(CONTEXT_COMP) ? parameters[CONTEXT_COMP] : null;

                    FileBrowserArguments arguments = new FileBrowserArguments();
                    arguments.repositoryURL = repository;
                    arguments.contextID = contextWS;
                    arguments.componentID = contextComp;
                    arguments.fileItemID = fileItem;
                    arguments.stateID = fileItemState;
                    arguments.fileName = path;

                    IProgressViewer progressViewer = new ProgressMonitorDialog(null, ScmUILibraryCommonMessages.OpeningRemoteFile);
                    OperationRunner<FileBrowserArguments, object> runner = new OperationRunner<FileBrowserArguments, object>(progressViewer);
                    // No completion callback is passed, so nothing in this class reacts to the
                    // outcome of opening the remote file.
                    runner.Run(com.ibm.team.scm.ui.filemenu.handlers.FileItemOpenRemoteHandler.OpenRemoteFile, arguments, null);
                }
            }
            else if (!String.IsNullOrEmpty(beforeState) || !String.IsNullOrEmpty(afterState))
            {
                // This is a File Compare URL
                IProgressViewer progressViewer = new ProgressMonitorDialog(null, ScmUIResources.FETCHING);
                OperationRunner<Dictionary<string, string>, bool> runner = new OperationRunner<Dictionary<string, string>, bool>(progressViewer);
                runner.Run(WorkerOpenCompare, parameters, null);
            }

            return true;
        }

        /// <summary>
        /// Reserves a copy file area (10 progress units), then opens a compare between the before
        /// and after states, either of which may be null. The same path names both sides. Compare
        /// URLs must carry a path parameter, since the indexer throws KeyNotFoundException without
        /// one.
        /// </summary>
        private static bool WorkerOpenCompare(Dictionary<string, string> args, IProgressMonitor monitor)
        {
            string repository = args[REPOSITORY];
            string copyFileArea = CopyFileAreaUtils.DefaultInstance.AcquireACopyFileArea(new SubProgressMonitor(monitor, 10));
            string fileItem = args[SCM_FI_SERVICE];

            string beforeState = args.ContainsKey(BEFORE_STATE) ? args[BEFORE_STATE] : null;
            string afterState = args.ContainsKey(AFTER_STATE) ? args[AFTER_STATE] : null;

            string path = args[PATH];

            OpenCompareEditor.OpenOnRawChange(repository, copyFileArea, fileItem, beforeState, path, afterState, path, monitor);
            return true;
        }

        /// <summary>
        /// Example:
        /// "&lt;root&gt;/resource/itemOid/com.ibm.team.filesystem.FileItem/F1/S1?path=a.txt&amp;beforeState=B"
        /// yields repository "&lt;root&gt;/", the FileItem key "F1", the FileItem key plus
        /// ".StateId" "S1", path "a.txt" and beforeState "B". Values are not URL-decoded.
        /// </summary>
        private static Dictionary<string, string> extractParameters(string url, String urlType)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            int queryStart = url.IndexOf("?");
            string resource = queryStart > -1 ? url.Substring(0, queryStart) : url;

            // The service segment must be present, since IndexOf returning -1 would make Substring
            // throw; callers pass only URLs already matched by IsFileItemUrl.
            int resourceIndex = url.IndexOf(urlType);
            parameters.Add(REPOSITORY, url.Substring(0, resourceIndex));

            resource = resource.Substring(resourceIndex + urlType.Length);

            // The first segment after the item type is the item id and the second, if any, the
            // state id; further segments are ignored.
            string[] array = resource.Split('/');
            if (array.Length > 0)
            {
                parameters.Add(urlType, array[0]);
            }

            if (array.Length > 1)
            {
                parameters.Add(urlType + STATE_ID, array[1]);
            }

            if (queryStart > 0)
            {
                // Pairs without '=' or with an empty key or value are skipped; a key repeated, or
                // one equal to a synthesized key such as repository, makes Dictionary.Add throw
                // ArgumentException.
                string parameterString = url.Substring(queryStart + 1);
                string[] parameterArray = parameterString.Split('&');
                foreach (string p in parameterArray)
                {
                    int index = p.IndexOf('=');
                    if (index > -1)
                    {
                        string key = p.Substring(0, index).Trim();
                        string value = p.Substring(index + 1).Trim();
                        if (!String.IsNullOrEmpty(key) && !String.IsNullOrEmpty(value))
                            parameters.Add(key, value);
                    }
                }
            }

            return parameters;
        }

        private static void OpenInWebUI(string url)
        {
            // Hands the unchanged URL to the current web client UI provider.
            WebUIEnvironment.CurrentWebClientUIProvider.OpenWebURL(url);
        }

        /// <summary>
        /// Service segments appended to the repository root; the item-type segments end in a slash
        /// so the text after them is the item id.
        /// </summary>
        private static string SCM_WS_SERVICE = "resource/itemOid/com.ibm.team.scm.Workspace/";
        private static string SCM_SS_SERVICE = "resource/itemOid/com.ibm.team.scm.BaselineSet/";
        private static string SCM_FI_SERVICE = "resource/itemOid/com.ibm.team.filesystem.FileItem/";
        private static string SCM_GB_SERVICE = "ShowGraphicalBaselines";

        /// <summary>
        /// Dictionary keys: repository and the FileItem id and state keys are built by
        /// extractParameters, while the rest are query parameter names.
        /// </summary>
        private static string REPOSITORY = "repository";
        private static string STATE_ID = ".StateId";
        private static string AFTER_STATE = "afterState";
        private static string BEFORE_STATE = "beforeState";

        /// <summary>
        /// Query parameter names that give the browse context for a remote file.
        /// </summary>
        private static string CONTEXT_WS = "Workspace";
        private static string CONTEXT_COMP = "Component";
        private static string PATH = "path";
    }
}
