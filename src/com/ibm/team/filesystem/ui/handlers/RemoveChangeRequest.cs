/*
 * Removes the links between a change set and selected change requests, after a confirmation
 * prompt. PerformExecute hands the selection to an operation runner with a progress dialog;
 * CreateOperation returns null. For each selected link, WorkerRun first tries to remove the back
 * link on the change request side. If that fails because of an OAuth login error, it shows a
 * browser login, sets the resulting cookie and retries once with OAuth tokens. It then removes the
 * link from the change set in the repository. WorkerCompleted only reports errors.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.repository.client;
using com.ibm.team.repository.service.rest.internalimpl;
using com.ibm.team.process.ui.web;
using System.Windows.Threading;
using System.Diagnostics;
using System.Xml;
using com.ibm.team.RTC.NET.diagnostic;
using FsClient = com.ibm.team.filesystem.client;

using comp_sync_dto = com.ibm.team.filesystem.rest.client.sync;

using com.ibm.team.foundation.ui.registry;
using FilesystemUILibraryResources = com.ibm.team.filesystem.ui.resources.FilesystemUILibraryResources;
using UiUtil = com.ibm.team.filesystem.ui.util.FilesystemUIResourceUtil;

namespace com.ibm.team.filesystem.ui.handlers
{
    public class RemoveChangeRequest : com.ibm.team.foundation.ui.handlers.OperationCommandHandler
    {
        private readonly AbstractPendingChangesControl control;

        public RemoveChangeRequest(AbstractPendingChangesControl parentControl)
            : base(parentControl, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.RemoveChangeRequestCommand)
        {
            this.control = parentControl;
        }

        /// <summary>
        /// Returns null; the command's work is done in PerformExecute, which this class overrides.
        /// </summary>
        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            return null;
        }

        public ContributedMenuItem GetContributedMenuItem()
        {
            // The header is the command's own text, and the entry is bound to this handler through
            // Binding.
            return new ContributedMenuItem
            {
                Command = FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.RemoveChangeRequestCommand,
                Header = FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.RemoveChangeRequestCommand.Text,
                CommandBindings = { Binding },
                MenuGroup = MenuGroup.ITEM_ACTION,
                Relevance = 8
            };
        }

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args)
        {
            // The selection is captured before the prompt and passed to the runner as its
            // argument.
            List<PCTreeItem> targets = control.GetSelectedItems();


            string confirmMessage = FilesystemUILibraryResources.RemoveCRConfirm;
            // Cancel is the default button; anything but OK ends without changes.
            if (MessageDialog.OkCancel(ParentControl, UiUtil.RemoveChangeRequestsMenu, confirmMessage, MessageBoxResult.Cancel) != MessageBoxResult.OK)
            {
                return;
            }

            OperationRunner<List<PCTreeItem>, object> operationRunner = new OperationRunner<List<PCTreeItem>, object>(new ProgressMonitorDialog(control, ActionTitle));
            {
                operationRunner.Run(new OperationRunner<List<PCTreeItem>, object>.RunWithProgress(WorkerRun),
                    targets,
                    new OperationRunner<List<PCTreeItem>, object>.RunCompleted(this.WorkerCompleted));
            }
        }

        private object WorkerRun(List<PCTreeItem> treeitems, IProgressMonitor monitor)
        {
            // Progress begins before the selection checks, so the monitor has started even when
            // nothing ends up being removed.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUILibraryResources.RemovingChangeRequest, 10);
            if (treeitems == null || treeitems.Count < 1)
            {
                return null;
            }
            
            // get changeset from the first member's parent.            
            var changeSetDto = treeitems[0].Parent.Handle as com.ibm.team.filesystem.rest.client.sync.ChangeSetSyncDTO;
            // If the first item's parent handle is not a change set, nothing is removed.
            if (changeSetDto == null)
            {
                return null;
            }

            try
            {
                monitor.Worked(1);

                foreach(var item in treeitems)
                {
                    // Selected items whose handle is not a link are skipped.
                    var linkDto = item.Handle as com.ibm.team.filesystem.rest.client.sync.OslcLinkDTO;
                    if(linkDto != null)
                    {
                        XmlDocument xmlDoc = new XmlDocument();
                        // With XmlResolver set to null, loading the extra info does not resolve
                        // external resources.
                        xmlDoc.XmlResolver = null;
                        
                        if (linkDto.TargetExtraInfo != null)
                            xmlDoc.LoadXml(linkDto.TargetExtraInfo);

                        // The change request id comes from the uri attribute of the root element
                        // of TargetExtraInfo. With no extra info the document stays empty and the
                        // id is null.
                        string crUUID = xmlDoc.DocumentElement != null ? xmlDoc.DocumentElement.Attributes["uri"].Value : null;

                        try
                        {
                            // The back link is attempted first. Any failure here is traced, and
                            // the repository link is still removed below.
                            com.ibm.team.filesystem.client.ChangeRequestUtils.TryRemoveBackLink(this.ParentControl, changeSetDto.RepositoryUrl, linkDto.TargetUri, changeSetDto.ChangeSetItemId);
                        }
                        catch (FsClient.OslcLoginFailedException oauthException)
                        {
                            try
                            {
                                string cookie = string.Empty;
                                // The login dialog runs synchronously on the parent control's
                                // dispatcher, and the lambda captures the cookie it returns.
                                base.ParentControl.Dispatcher.Invoke(DispatcherPriority.Input, new ThreadStart(() => { cookie = showLoginDialog(oauthException.URL); }));

                                var teamRepo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(changeSetDto.RepositoryUrl);
                                // The cookie is set on the repository's generic content interface
                                // and then exchanged for OAuth tokens, which are used in a single
                                // retry.
                                RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(teamRepo).GetGenericContentInterface().setCookie(cookie);

                                var oauthTokens = FsClient.ChangeRequestUtils.GetOAuthTokens(oauthException.URL, cookie);
                                FsClient.ChangeRequestUtils.TryRemoveBackLink(this.ParentControl, changeSetDto.RepositoryUrl, linkDto.TargetUri, changeSetDto.ChangeSetItemId, oauthTokens);
                            }
                            catch (Exception retryExp)
                            {
                                RTCTrace.Msg(TraceLevel.Error, retryExp);
                                // let the main operation continue even if this fails.
                            }
                        }
                        catch (Exception exp)
                        {
                            RTCTrace.Msg(TraceLevel.Error, exp);
                            // let the main operation continue even if this fails.
                        }

                        // Reached after the back-link attempt whether that attempt succeeded or
                        // not.
                        FsClient.FilesystemClient.DefaultInstance.RemoveChangeRequest(changeSetDto.RepositoryUrl, changeSetDto.ChangeSetItemId, crUUID, linkDto.TargetUri, true, monitor);
                    }
                }
            }
            finally
            {
                // One last unit is reported and the monitor is closed, even when removal throws.
                monitor.Worked(1);
                monitor.Done();
            }
            return null;
        }

        /// <summary>
        /// Shows the browser dialog for the OAuth URI and returns its ResultCookie once show
        /// returns.
        /// </summary>
        string showLoginDialog(string oauthUri)
        {
            WebBrowserDialog oauthLoginDialog = new WebBrowserDialog();
            oauthLoginDialog.show(oauthUri);
            return oauthLoginDialog.ResultCookie;
        }

        private void WorkerCompleted(List<PCTreeItem> treeitems, object result, bool isCancelled, Exception error)
        {
            // Cancellation and success end silently; only an error is shown, using this handler's
            // title and failure message.
            if (isCancelled)
            {
                return;
            }

            if (error != null)
            {
                ExceptionHandler.HandleException(control, ActionTitle, ErrorMessage, error);
                return;
            }
        }

        #region UI Parameters.

        public override string ActionTitle
        {
            get
            {
                return UiUtil.RemoveChangeRequestsMenu;
            }
        }

        protected override string ErrorMessage
        {
            get { return FilesystemUILibraryResources.RemoveChangeRequestFailed; }
        }

        #endregion
    }
}
