using System;
using System.Windows;
using com.ibm.team.build.client;
using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.resources;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.process.ui;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;

namespace com.ibm.team.build.commands
{
    /// <summary>
    /// Handles URL points to an artifact in RTC.
    /// </summary>
    internal class BuildUrlOpenHandler : IOpenUrlListener
    {
        // Build result item : /resource/itemOid/com.ibm.team.build.BuildResult/HKijIHvkUEWufzsKI06XaQ
        private static string BUILD_RESULT_URL_SERVICE = "resource/itemOid/com.ibm.team.build.BuildResult/";
        // Build result view : .../web/projects/<project>#action=com.ibm.team.build.viewResult&id=<uuid>
        private static string BUILD_RESULT_VIEW_ACTION = "#action=com.ibm.team.build.viewResult";

        /// <summary>
        /// Determines if this handler can open the specified URL into build result UI.
        /// </summary>
        /// <param name="url">The URL to open.</param>
        /// <returns>true if this handler can handle the URL, false otherwise.</returns>
		public bool CanOpen(String url)
		{
            // A URL whose repository is unknown or not connected gives a null repo, which makes
            // IsBuildResultUrl return false.
            ITeamRepository repo = GetConnectedRepositoryForUri(url);
            return IsBuildResultUrl(repo, url);
		}

		
        /// <summary>
        /// Opens the specified URL in to build result UI.
        /// </summary>
        /// <param name="dependencyObject">The dependency object, originating this request.</param>
        /// <param name="url">The URL to open.</param>
        /// <returns>true if was able to do so, false otherwise.</returns>
        public bool Open(DependencyObject dependencyObject, String url)
        {
            ITeamRepository repo = GetConnectedRepositoryForUri(url);
            // A null repo short-circuits, so Open returns false without showing any progress
            // dialog.
            return repo != null && Open(repo, url);
        }

        private bool Open(ITeamRepository repo, String url)
        {
            // True means the background fetch was started, not that the result opened; a failed
            // fetch falls back to the web UI.
            return IsBuildResultUrl(repo, url) && OpenBuildResult(url);
        }

        /// <summary>
        /// Determines if the specified URI can be resolved by a connected repository.
        /// </summary>
        /// <param name="uri">The URI to check.</param>
        /// <returns>A connected repository that can resolve this uri, or null otherwise.</returns>
        private static ITeamRepository GetConnectedRepositoryForUri(String uri)
        {
            ITeamRepository repo;
            // Only a repository in the CONNECTED state is returned; a managed but disconnected
            // repository counts as none.
            if (TeamPlatform.GetTeamRepositoryClient().DoesArtifactBelongToaManagedRepository(uri, out repo)
                && repo != null && repo.State == TeamRepositoryState.CONNECTED)
            {
                return repo;
            }
            return null;
        }

        /// <summary>
        /// Determines if the specified URL points a build result.
        /// </summary>
        /// <param name="repo">The team repository.</param>
        /// <param name="url">The URL.</param>
        /// <returns>true if it does, false otherwise.</returns>
        private static bool IsBuildResultUrl(ITeamRepository repo, String url)
        {
            // Two forms are accepted: the resource URL under the repository root, or any URL
            // containing the view action fragment whatever its host or port.
            return repo != null && !String.IsNullOrEmpty(url)
                // other url formats needed when using external URL or RTC is running at non standard ports
                && (url.StartsWith(GetRepoURL(repo, url) + BUILD_RESULT_URL_SERVICE) ||
                url.Contains(BUILD_RESULT_VIEW_ACTION));
        }
        /// <summary>
        /// Returns RepositoryURI of the repo depending on which url was used to call Open*
        /// Uses ServerInfo.PublicUri when the url starts with it, the RepositoryURI otherwise.
        /// The result always ends with "/".
        /// </summary>
        /// <param name="repo">The team repository.</param>
        /// <param name="url">the url</param>
        /// <returns>internal or external repo URI</returns>
        private static string GetRepoURL(ITeamRepository repo, string url )
        {
            string repositoryUrl=repo.ConnectionInfo.RepositoryURI;
            // The public URI is preferred when the URL starts with it, so links using the external
            // host still match the resource prefix.
            if (url.StartsWith(repo.ServerInfo.PublicUri))
            {
                repositoryUrl = repo.ServerInfo.PublicUri;
            }
            if (!repositoryUrl.EndsWith("/"))
            {
                repositoryUrl += "/";
            }
            return repositoryUrl;
        }

        /// <summary>
        /// Opens a buildResult
        /// The build result wrapper is fetched in the background while a progress dialog is shown,
        /// then the build result is opened, or the URL in the web UI if it could not be fetched.
        /// </summary>
        /// <param name="url">buildResult uri or buildResult view url</param>
        /// <returns>buildResult open success</returns>
        private static bool OpenBuildResult(String url)
        {
            IProgressViewer progressViewer = new ProgressMonitorDialog(null, BuildUIResources.FetchingBuildData);
            OperationRunner<String, BuildResultWrapper> operation = new OperationRunner<String, BuildResultWrapper>(progressViewer);
            // Always reports true; what happens with the fetched result is decided in
            // WorkerOpenBuildResult.
            operation.Run(WorkerGetBuildResult, url, WorkerOpenBuildResult);
            return true;
        }

        private static BuildResultWrapper WorkerGetBuildResult(String url, IProgressMonitor monitor)
        {
            // 100 units in all: 10 for resolving the repository and 90 for fetching the wrapper.
            monitor = ProgressMonitorUtil.BeginWork(monitor, BuildUIResources.FetchingBuildData, 100);
            try
            {
                // The repository is resolved again because only the URL reaches the worker; if it
                // disconnected meanwhile, null is returned and the web UI is used.
                ITeamRepository repo = GetConnectedRepositoryForUri(url);
                if (repo != null)
                {
                    monitor.Worked(10);
                    // retrieve the build result
                    String sUUID = GetBuildResultUUIDFromUrl(repo, url);
                    if (sUUID != null)
                    {
                        // retrieve the build result uui using the partial uui
                        return BuildClient.DefaultInstance.GetBuildResultWrapper(repo, sUUID, new SubProgressMonitor(monitor, 90));
                    }
                }
                return null;
            }
            finally
            {
                // Done in the finally block so the progress dialog completes on a null result or
                // an exception too.
                monitor.Done();
            }
        }

        private static String GetBuildResultUUIDFromUrl(ITeamRepository repo, String url)
        {
            if (url.StartsWith(GetRepoURL(repo, url) + BUILD_RESULT_URL_SERVICE))
            {
                // Everything after the service path is taken as the id, e.g.
                // ".../com.ibm.team.build.BuildResult/_abc" gives "_abc"; any trailing path or
                // query stays part of it.
                return url.Substring(url.IndexOf(BUILD_RESULT_URL_SERVICE) + BUILD_RESULT_URL_SERVICE.Length);
            }
            else if (url.Contains(BUILD_RESULT_VIEW_ACTION))
            {
                // The text after the action, e.g. "&id=_abc&selection=...", is split on '&' below.
                String query = url.Substring(url.IndexOf(BUILD_RESULT_VIEW_ACTION) + BUILD_RESULT_VIEW_ACTION.Length);
                int queryparams = query.IndexOf("?");
                if (queryparams > 0)
                {
                    // there is more than the selection (&selection=com.ibm.team.build.resultact.tab.logs)
                    query = query.Substring(0, queryparams);
                }
                String[] sArray = query.Split('&');
                if (sArray.Length > 0)
                {
                    foreach (string s in sArray)
                    {
                        // The first "id=" parameter wins and "id=_abc" gives "_abc"; an empty
                        // "id=" gives an empty string, not null.
                        if (s.StartsWith("id="))
                        {
                            int idIndex = s.IndexOf("id=");
                            if (idIndex > -1)
                            {
                                return s.Substring(idIndex + 3);
                            }
                        }
                    }
                }
            }
            return null;
        }

        private static void WorkerOpenBuildResult(String brUrl, BuildResultWrapper wrapper, bool isCanceled, Exception exception)
        {
            // A cancel opens nothing, neither the editor nor the browser.
            if (isCanceled)
            {
                // do not open it in webui if user cancel
                return;
            }
            if (wrapper != null && exception == null)
            {
                BuildUICommandHandlers.OpenBuildResult(wrapper);
            }
            else
            {
                // A null wrapper (no connected repository, no id found) or a fetch exception opens
                // the original URL in the browser instead.
                OpenInWebUI(brUrl);
            }
        }

        private static void OpenInWebUI(String url)
        {
            // open URL in default web browser - user has to login anyway
            WebUIEnvironment.CurrentWebClientUIProvider.OpenWebURL(url);
        }

    }
}
