/*
 * Turns a work item icon URL into a Uri the UI can load. Both lookups first look for a local file
 * whose path WorkItemPathUtility derives from the URL, and only then ask ImageContentClient for a
 * location from the repository. The static GetImageLocation does this on the caller's thread with
 * the caller's progress monitor and traces any failure. The instance GetImageLocation runs
 * GetLocation through an OperationRunner with a status viewer on the parent, and the completion
 * callback SetLocation stores the answer in the shared imageLocation field, which the method then
 * returns. After an authentication error SetLocation starts a login and, if it succeeds, runs the
 * whole lookup again.
 */
using System;
using com.ibm.team.repository.common;
using com.ibm.team.foundation.core.operationrunner;
using System.IO;
using com.ibm.team.foundation.ui.client;
using System.Windows;
using com.ibm.team.workitem.ui.resources;
using com.ibm.team.repository.common.exception;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.workitem.client;
using com.ibm.team.workitem.client.util;
using System.Diagnostics;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.workitem.client.internalimpl;

namespace com.ibm.team.workitem.ui
{
    public class ImageLocationFetcher
    {
        private readonly ITeamRepository repository;
        private readonly DependencyObject parent;

        /// <summary>
        /// Written by the instance GetImageLocation and by SetLocation, and never cleared between
        /// calls; a call with an empty iconURL returns whatever an earlier call left here.
        /// </summary>
        public Uri imageLocation;
        public ImageLocationFetcher(ITeamRepository repository, DependencyObject parent)
        {
            this.repository = repository;
            this.parent = parent;
        }

        /// <summary>
        /// Gets the location to the image referred to by the iconURL.
        /// </summary>
        public static Uri GetImageLocation(string iconURL, ITeamRepository repository, IProgressMonitor monitor)
        {
            Uri returnLocation = null;
            if (!String.IsNullOrEmpty(iconURL))
            {
                string path = WorkItemPathUtility.GetFilePathFromIconURL(iconURL);
                // A file already on disk wins, and the repository is not contacted.
                if (File.Exists(path))
                {
                    returnLocation = new Uri(path);
                }
                else
                {
                    try
                    {
                        if (repository != null)
                        {
                            string location = ImageContentClient.DefaultInstance.GetImageLocation(iconURL, repository, monitor);
                            // An empty or null location from the server, or a null repository,
                            // yields null.
                            returnLocation = !String.IsNullOrEmpty(location) ? new Uri(location) : null;
                        }
                    }
                    catch (Exception exception) 
                    {
                        // Any failure, including an unusable location string in the Uri
                        // constructor, is only traced, and the method returns null.
                        RTCTrace.Msg(TraceLevel.Error,
                                                        "Error fetching Image Icon " + exception.Message);                        
                    }
                }
            }
            return returnLocation;
        }
        /// <summary>
        /// Get a image Location
        /// </summary>
        /// <param name="iconURL"></param>
        public Uri GetImageLocation(string iconURL)
        {
            if (!String.IsNullOrEmpty(iconURL))
            {
                var path = WorkItemPathUtility.GetFilePathFromIconURL(iconURL);
                if (File.Exists(path))
                {
                    imageLocation = new Uri(path);
                }
                else
                {
                    IProgressViewer viewer =
                        ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(parent, 
                            "Fetching icon");

                    OperationRunner<string, string> runner = new OperationRunner<string, string>(viewer);
                    runner.IsBlocking = true;

                    // GetLocation runs with iconURL as its argument, and SetLocation then receives
                    // the result, a cancel flag and any error; the value returned below is what
                    // SetLocation left in imageLocation once Run returns.
                    runner.Run(new OperationRunner<string, string>.RunWithProgress(GetLocation),
                                        iconURL,
                                        new OperationRunner<string, string>.RunCompleted(SetLocation));
                }
            }
            return imageLocation;
        }

        /// <summary>
        /// Gets the Location of the image attribute in the repository
        /// </summary>
        public string GetLocation(string iconURL, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, 
                                                    WorkItemUILibraryResources.FETCHING_ICON, 100);

            string result = null;
            try
            {
                result = ImageContentClient.DefaultInstance.GetImageLocation(iconURL, this.repository, monitor);
            }
            finally
            {
                // Done runs in finally so the monitor is closed even when the lookup throws; the
                // exception itself is not caught in this method.
                ProgressMonitorUtil.Done(monitor);
            }

            return result;
        }

        /// <summary>
        /// Sets the parameters of the image depending upon the valeus obtained
        /// </summary>
        /// <param name="iconURL">Icon URL for obtaining the image</param>
        /// <param name="result">Result Value</param>
        /// <param name="isCancelled">Cancelled or not</param>
        /// <param name="error">Exception Encountered during Value Obtainment</param>
        private void SetLocation(string iconURL, string result, bool isCancelled,
            Exception error)
        {
            if (isCancelled)
            {
                // A cancelled fetch leaves imageLocation as it was.
                return;
            }

            if (error != null)
            {
                if (error is AuthenticationRequiredException)
                {
                    // The repository is marked as needing login before the login dialog opens; a
                    // successful login is followed by a fresh lookup, and the return skips the
                    // assignment below.
                    repository.State = TeamRepositoryState.LOGIN_REQUIRED;
                    repository.ErrorState = TeamRepositoryErrorState.LOGIN_REQUIRED;
                    CommonLoginUtils.Login(parent, repository);
                    if (repository != null && repository.State == TeamRepositoryState.LOGGED_IN)
                    {
                        GetImageLocation(iconURL);
                        return;
                    }
                }
            }

            // Reached on success, on any other error, and when the login did not reach LOGGED_IN;
            // a null result clears imageLocation.
            imageLocation = result != null ? new Uri(result) : null;
        }
    }
}
