/*
 * Runs the flow that shares a local folder to a Jazz repository. ShareToJazz collects a folder and
 * sandbox, runs the share wizard, and checks that the sandbox can be switched. It then starts a
 * blocking OperationRunner that calls ShareOperation for the work and ShareCompleted with the
 * result. The steps pass state through instance fields: ShareOperation's out parameters fill the
 * created-component and created-workspace fields that ShareCompleted reads for its view refreshes.
 * On success it switches the sandbox, announces the shared roots and can then start a deliver.
 */
namespace com.ibm.team.scm.workitem.util
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using com.ibm.team.filesystem.client;
    using com.ibm.team.filesystem.common;
    using com.ibm.team.filesystem.common.exceptions;
    using com.ibm.team.filesystem.rest.client.resource;
    using com.ibm.team.filesystem.rest.client.share;
    using com.ibm.team.filesystem.ui;
    using com.ibm.team.foundation.core.io;
    using com.ibm.team.foundation.core.operationrunner;
    using com.ibm.team.foundation.core.utils;
    using com.ibm.team.foundation.ui;
    using com.ibm.team.foundation.ui.operationrunner;
    using com.ibm.team.foundation.ui.wpf;
    using com.ibm.team.repository;
    using com.ibm.team.scm.common;
    using com.ibm.team.scm.common.events;
    using com.ibm.team.scm.ui;
    using com.ibm.team.scm.ui.operationparms;
    using com.ibm.team.scm.ui.usercontrols;
    using com.ibm.team.scm.ui.util;
    using com.ibm.team.scm.workitem.data;
    using com.ibm.team.scm.workitem.operations;
    using com.ibm.team.scm.workitem.resources;

    public sealed class ShareToJazzHelper
    {
        /// <summary>
        /// Holds the user-chosen folder after GetResilientPath normalization; it is the single
        /// share root given to the wizard and checked for an existing share.
        /// </summary>
        private string _shareFolder;
        private string _sandbox;
        /// <summary>
        /// Display name of the sandbox that was current before the share, or null; it is used only
        /// to ask whether switching to _sandbox is allowed.
        /// </summary>
        private string _oldSandbox;
        /// <summary>
        /// These three fields are written only through ShareDisconnectUtility.Share's out
        /// parameters, and ShareCompleted uses them to pick which view to refresh.
        /// </summary>
        private bool _newComponentCreated;
        private bool _newWorkspaceCreated;
        private bool _switchSandbox;
        private WorkspaceWorkingCopy _shareToNewComponentWorkspace;
        private readonly DependencyObject _parent;
        private readonly bool _deliverWithShare;
        private readonly DeliverScmPreferences _deliverScmPrefs;
        private readonly DeliverWorkItemPreferences _deliverWorkItemPrefs;
        /// <summary>
        /// Built only after the wizard succeeds; ShareCompleted reads its Output, Sandbox and
        /// ShareRoots.
        /// </summary>
        private ShareArguments _shareArguments;

        public ShareToJazzHelper(DependencyObject parent, bool deliverWithShare,
                                 DeliverScmPreferences scmPrefs, DeliverWorkItemPreferences workItemPrefs)
        {
            _parent = parent;
            _deliverScmPrefs = scmPrefs;
            _deliverWorkItemPrefs = workItemPrefs;
            _deliverWithShare = deliverWithShare;
        }

        /// <summary>
        /// Returns quietly, without sharing or reporting, when no folder or sandbox is chosen, when
        /// the wizard is cancelled, or when the sandbox cannot be switched.
        /// </summary>
        public void ShareToJazz()
        {
            _oldSandbox = SyncCache.Instance.CurrentSandbox == null ? null : SyncCache.Instance.CurrentSandbox.DisplayName;

            ChooseShareFolder chooseFolder = new ChooseShareFolder(_parent);
            WPFUtil.ShowModalDialog(chooseFolder);

            _shareFolder = chooseFolder.ShareFolder;
            if (string.IsNullOrEmpty(_shareFolder))
            {
                return;
            }

            _shareFolder = ResilientPath.GetResilientPath(_shareFolder);

            _sandbox = chooseFolder.SelectedSandbox;
            if (string.IsNullOrEmpty(_sandbox))
            {
                return;
            }

            // The chosen folder is both the offered and the selected root, with an empty default
            // ignore list. Since one root was just added, ReviewIgnores is always false here.
            List<string> rootsList = new List<string>();
            rootsList.Add(_shareFolder);
            List<Pattern> patternsList = new List<Pattern>();

            // Run share wizard to gather inputs
            var shareWizardInput = new ShareWizardInput
            {
                Sandbox = _sandbox,
                ShareRoots = rootsList,
                SelectedShareRoots = rootsList,
                ReviewIgnores = rootsList.Count == 0,
                DefaultIgnoreList = patternsList,
                SetComponentCreateVisibility = VisibilityData.PUBLIC_SCOPE,
                ShareType = ShareTypes.Component,
            };

            WizardDialogBox wizard = new WizardDialogBox(null, shareWizardInput);
            bool shareOk = WPFUtil.ShowModalDialogOverridableByChildren(wizard).Value;
            ShareWizardOutput output = wizard.WizardOutput;
            if (!shareOk)
            {
                return;
            }

            // Visibility of any new component is set to public scope, whatever the wizard
            // returned.
            output.NewComponentVisibility = new SourceArtifactVisibility(VisibilityData.PUBLIC_SCOPE, null);

            _shareArguments = new ShareArguments();
            _shareArguments.Output = output;
            _shareArguments.Sandbox = _sandbox;
            _shareArguments.ShareSolution = false;
            _shareArguments.ShareRoots = output.ShareRoots;

            _switchSandbox = false;
            // _switchSandbox gates both this early return and the whole body of ShareOperation.
            if (FilesystemClientUIEnvironment.CurrentSandboxHelper.CanSwitchSandbox(null, _oldSandbox, _sandbox))
            {
                _switchSandbox = true;
            }

            if (!_switchSandbox)
            {
                return;
            }

            IProgressViewer viewer1 = new ProgressMonitorDialog(_parent, ScmWorkItemLibraryResources.SHARE);
            OperationRunner<object, ShareResultDTO> runner = new OperationRunner<object, ShareResultDTO>(viewer1);

            // Share source repo
            runner.IsBlocking = true;
            // ShareOperation does the work under the progress dialog, and its result or error is
            // then passed to ShareCompleted.
            runner.Run(ShareOperation, new object(), ShareCompleted);
        }

        /// <summary>
        /// The 100 work units are split as 25 for the switch, 5 for the property read and 50 for
        /// the share; the finally block adds the last 10. If the folder is already shared, a
        /// TeamRepositoryException naming the folder and its component propagates out.
        /// </summary>
        private ShareResultDTO ShareOperation(object input, IProgressMonitor monitor)
        {
            ShareResultDTO result = null;
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, ScmWorkItemLibraryResources.SHARING_SELECTED, 100);
                // Share
                if (_switchSandbox)
                {
                    FilesystemClientUIEnvironment.CurrentSandboxHelper.SwitchSandbox(_sandbox, false, new SubProgressMonitor(monitor, 25));

                    ResourcePropertiesDTO resProps = FilesystemClient.DefaultInstance.GetResourceProperties(_sandbox, _shareFolder, new SubProgressMonitor(monitor, 5));

                    // The shared check runs after the sandbox switch and before any share work, so
                    // an already-shared folder is never shared twice.
                    if (resProps.Shared)
                    {
                        string sharedToComponent = resProps.Share.ComponentName;
                        TeamRepositoryException ex = new TeamRepositoryException(string.Format(ScmWorkItemLibraryResources.ALREADY_SHARED_ERROR, _shareFolder, sharedToComponent));
                        throw ex;
                    }

                    result = ShareDisconnectUtility.Share(_shareArguments, out _newComponentCreated, out _newWorkspaceCreated, out _shareToNewComponentWorkspace, new SubProgressMonitor(monitor, 50));
                }
            }
            finally
            {
                monitor.Worked(10);
                monitor.Done();
            }

            return result;
        }

        /// <summary>
        /// The view refreshes run before the failure check, so they happen even when the share was
        /// cancelled or failed.
        /// </summary>
        private void ShareCompleted(object input, ShareResultDTO result, bool isCancelled, Exception error)
        {
            if (_newWorkspaceCreated)
            {
                RefreshMyWorkspaces();
            }
            else if (_newComponentCreated)
            {
                //after a new component has been created and has synched to a new workspace we refresh the UI
                RefreshWorkspaceWithNewComponent(_shareToNewComponentWorkspace);
            }

            // && binds tighter than ||, so this reads as: cancelled, or a wizard output exists but
            // no result came back, or an error was raised. Only errors are reported; a cancel or a
            // null result returns silently.
            if (isCancelled || _shareArguments.Output != null && result == null || error != null)
            {
                if (error != null)
                {
                    if (error is WorkspaceOutofSyncException)
                    {
                        FilesystemUtil.WarnOutOfSyncWorkspaces(error as WorkspaceOutofSyncException);
                    }
                    else
                    {
                        ExceptionHandler.Handle(ScmWorkItemLibraryResources.SHARE, ScmWorkItemLibraryResources.ERROR_SHARING, error);
                    }
                }

                return;
            }

            // Success path: the sandbox switch is finished first, then listeners get a fresh copy
            // of the shared roots.
            FilesystemClientUIEnvironment.CurrentSandboxHelper.SwitchSandboxCompleted(_shareArguments.Sandbox);
            List<string> roots = new List<string>();
            roots.AddRange(_shareArguments.ShareRoots);

            ScmEventMediator.DefaultInstance.OnFoldersShared(_shareArguments.Sandbox, roots);

            if (_deliverWithShare)
            {
                MessageBoxResult result2;
                string prompt = ScmWorkItemLibraryResources.ShareWithDeliverMessageOneFolder;
                // The singular prompt is used only for exactly one root; zero or several roots get
                // the plural message.
                if (_shareArguments.ShareRoots.Count != 1)
                {
                    prompt = ScmWorkItemLibraryResources.ShareWithDeliverMessageManyFolders;
                }
                result2 = MessageDialog.YesNo(_parent, ScmWorkItemLibraryResources.ShareWithDeliverTitle, prompt, MessageBoxResult.Yes, MessageBoxResult.No);

                if (result2 == MessageBoxResult.Yes)
                {
                    var roots2 = _shareArguments.ShareRoots;
                    // Roots are copied into an array because DeliverWithProgress takes a string
                    // array.
                    string[] rootsArray = new string[roots2.Count];

                    int i = 0;
                    foreach (var path in roots2)
                    {
                        rootsArray[i++] = path;
                    }

                    // Deliver after sharing
                    DeliverAndAssociateWorkItem.DeliverWithProgress(
                        _shareArguments.Sandbox,
                        rootsArray,
                        null,
                        _deliverScmPrefs,
                        _deliverWorkItemPrefs);
                }
            }

            // Runs on every successful share, whether or not a deliver was started, using the
            // display name of the sandbox that is now current.
            Shell32.RefreshFolderAttributesInExplorer(SyncCache.Instance.CurrentSandbox.DisplayName);
        }

        private void RefreshWorkspaceWithNewComponent(WorkspaceWorkingCopy shareToNewComponentWorkspace)
        {
            ScmEventMediator.DefaultInstance.OnWorkspaceRefreshed(shareToNewComponentWorkspace);
        }

        private void RefreshMyWorkspaces()
        {
            ScmEventMediator.DefaultInstance.OnWorkspaceGroupsRefreshed();
        }
    }
}
