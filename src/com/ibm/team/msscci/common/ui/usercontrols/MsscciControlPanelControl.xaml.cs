/*
 * A WPF panel of localized labels and hyperlinks that start the team source-control tasks:
 * accepting a team invite, creating a repository connection, creating or loading a repository
 * workspace, editing preferences, and opening the help, forum, bug report and about pages. Click
 * handlers that may contact a server add ScmLoginErrorCb to the shared TransportErrorEventMediator
 * default instance just before the call that shows their dialog or wizard, and remove it right
 * after that call returns. When a failed request reports a client-server version mismatch, the
 * callback moves onto a dispatcher and shows a modal error dialog with both versions and a
 * download URL. The preferences, help and about handlers open their windows without subscribing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Threading;
using com.ibm.team.scm.common;
using com.ibm.team.repository;
using System.Windows;
using com.ibm.team.scm.ui.wizards.newrepositoryworkspace;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client;
using com.ibm.team.scm.ui.wizards.loadrepositoryworkspace;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.foundation.ui;
using com.ibm.team.msscci.resources;
using com.ibm.team.msscci.common.util;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.repository.common.events;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.msscci.common.ui.dialogs;
using com.ibm.team.scm.ui.usercontrols.workspacestreampicker;
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.RTC.NET.diagnostic;
using System.Drawing;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.process.ui.dialogs;

namespace com.ibm.team.msscci.common.ui.usercontrols
{
    /// <summary>
    /// Interaction logic for MsScciControlPanelControl.xaml
    /// </summary>
    public partial class MsscciControlPanelControl : UserControl
    {
        /// <summary>
        /// A constructor for the MsScciControlPanelControl class
        /// </summary>
        public MsscciControlPanelControl()
        {
            // InitializeComponent creates the named XAML elements, so it must run before the
            // assignments below or every one of those fields would still be null.
            InitializeComponent();

            // set Label and Hyperlink texts to the correct langauge
            labelTitle.Content = JazzScmScciResourcesUtil.JazzMsscciControlPanelTitle;
            // Labels take their localized text through Content, while hyperlinks below get theirs
            // added as an inline; each constructor call adds the text exactly once.
            labelDescription.Content = JazzScmScciResourcesUtil.MsScciControlPanel_Description;

            connectToJazzLabel.Content = JazzScmScciResourcesUtil.GetConnectedToJazzTitle;
            acceptTeamInvite.Inlines.Add(JazzScmScciResourcesUtil.OpenTeamInvite);
            createRepository.Inlines.Add(JazzScmScciResourcesUtil.CreateRepositoryConnectionTitle);

            sourceControlLabel.Content = JazzScmScciResourcesUtil.WorkWithSourceControlTitle;
            createNewWorkspaceManager.Inlines.Add(JazzScmScciResourcesUtil.CreateNewWorkspace);
            loadWorkspaceManager.Inlines.Add(JazzScmScciResourcesUtil.OpenLoadWizard);

            managePreferences.Content = JazzScmScciResourcesUtil.ManagePreferences;
            modifyMsScciPreferences.Inlines.Add(JazzScmScciResourcesUtil.OpenPreferenceManager);

            getHelp.Content = JazzScmScciResourcesUtil.Help;
            accessHelp.Inlines.Add(JazzScmScciResourcesUtil.AccessHelp);

            about.Inlines.Add(JazzScmScciResourcesUtil.JazzTrayApplication_NotifyIcon_Menu_About);
            reportBug.Inlines.Add(JazzScmScciResourcesUtil.ReportABug);
            openForum.Inlines.Add(JazzScmScciResourcesUtil.OpenJazzNetForum);
        }

        /// <summary>
        /// The handler for the ScmLoginErrorCb event
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">FailedRequestEventArgs</param>
        private void ScmLoginErrorCb(object sender, FailedRequestEventArgs e)
        {
            // The mediator-facing overload passes this control's own Dispatcher and a null URI;
            // the other overload never reads the URI, so null is harmless.
            ScmLoginErrorCb(Dispatcher, null, e);
        }

        /// <summary>
        /// The handler for the ScmLoginErrorCb event given a specific Dispatcher, string and event args
        /// </summary>
        /// <param name="dispatcher"></param>
        /// <param name="repositoryURI"></param>
        /// <param name="e"></param>
        public void ScmLoginErrorCb(Dispatcher dispatcher, string repositoryURI, FailedRequestEventArgs e)
        {
            // A missing event or repository leaves nothing to describe, so the callback returns
            // without showing anything.
            if (e == null || e.repository == null)
            {
                return;
            }

            if (dispatcher == null)
            {
                // With no dispatcher supplied, the calling thread's dispatcher is used, so the
                // dialog runs on whichever thread raised the callback.
                dispatcher = Dispatcher.CurrentDispatcher;
            }

            // Only the JAZZ_VERSION_MISMATCH error state produces a dialog; every other failed
            // request is ignored here.
            if (e.repository.ErrorState == TeamRepositoryErrorState.JAZZ_VERSION_MISMATCH)
            {
                // Dispatcher.Invoke is synchronous, so the thread that raised the event waits
                // until the modal dialog is closed.
                dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(
                delegate
                {
                    try
                    {
                        BasicMessageDialog dialog = new BasicMessageDialog(null, JazzScmScciResourcesUtil.GenericErrorTitle, e.repository.ErrorMessage, SystemIcons.Information, BasicMessageDialog.OK, MessageBoxResult.OK);
                        TeamRepositoryException innerException = e.innerException as TeamRepositoryException;
                        // Each version string and the URL default to empty, so the dialog still
                        // opens when no mismatch data can be found.
                        string clientVersion = string.Empty;
                        string serverVersion = string.Empty;
                        string downloadURL = string.Empty;
                        // The mismatch data sits two levels down: e.innerException must be a
                        // TeamRepositoryException whose own InnerException is also one with
                        // VersionMismatchData; if either cast fails, the empty defaults are kept.
                        if (innerException != null)
                        {
                            TeamRepositoryException teamRepoException = innerException.InnerException as TeamRepositoryException;
                            if (teamRepoException != null && teamRepoException.VersionMismatchData != null)
                            {
                                // Null fields from the mismatch data are replaced with empty
                                // strings so the dialog content never receives null.
                                clientVersion = teamRepoException.VersionMismatchData.ClientVersion ?? string.Empty;
                                serverVersion = teamRepoException.VersionMismatchData.ServerVersion ?? string.Empty;
                                downloadURL = teamRepoException.VersionMismatchData.DownloadURL ?? string.Empty;
                            }
                        }
                        // This constructor takes the server version before the client version, the
                        // reverse of the order in which they were read above.
                        dialog.SetDialogContent(new com.ibm.team.process.ui.dialogs.RepositoryLoginErrorControl(e.repository, serverVersion, clientVersion, JazzScmScciResourcesUtil.GenericErrorTitle, downloadURL));
                        WPFUtil.ShowModalDialog(dialog);
                    }
                    catch (Exception ex)
                    {
                        // Failures while building or showing the dialog are traced and swallowed
                        // here, so they are not rethrown by Invoke into the code that raised the
                        // event.
                        RTCTrace.Msg(TraceLevel.Error, "MsScciUtil.ScmLoginErrorCb(): Error displaying Client-Server Version mismatch dialog");
                        RTCTrace.Exception(ex);
                    }
                }));
            }
        }

        /// <summary>
        /// The EventHandler for the acceptTeamInvite Click event
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">RoutedEventArgs</param>
        private void acceptTeamInvite_Click(object sender, RoutedEventArgs e)
        {
            // Subscribing before the dialog lets login failures during the invite flow reach
            // ScmLoginErrorCb; unsubscribing afterwards stops the shared mediator from calling
            // into this control later.
            TransportErrorEventMediator.DefaultInstance.ScmLoginError += ScmLoginErrorCb;
            AcceptTeamInviteDialog dialog = new AcceptTeamInviteDialog(null);
            WPFUtil.ShowModalDialog(dialog);
            TransportErrorEventMediator.DefaultInstance.ScmLoginError -= ScmLoginErrorCb;
        }

        /// <summary>
        /// The EventHandler for the createWorkspaceManager Click event
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">RoutedEventArgs</param>
        private void createWorkspaceManager_Click(object sender, RoutedEventArgs e)
        {
            TransportErrorEventMediator.DefaultInstance.ScmLoginError += ScmLoginErrorCb;
            // The control is passed as the wizard's owner.
            NewRepositoryWorkspaceWizardController newWorkspaceWizard = new NewRepositoryWorkspaceWizardController(this);
            // Components created by this wizard are given public visibility.
            newWorkspaceWizard.SetComponentsVisibilityAtCreate(VisibilityData.PUBLIC_SCOPE);
            newWorkspaceWizard.Show();
            TransportErrorEventMediator.DefaultInstance.ScmLoginError -= ScmLoginErrorCb;
        }

        /// <summary>
        /// The EventHandler for the loadWorkspaceManager Click event
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">RoutedEventArgs</param>
        private void loadWorkspaceManager_Click(object sender, RoutedEventArgs e)
        {
            // The subscription spans the repository lookup, the optional new connection, the
            // picker and the load wizard.
            TransportErrorEventMediator.DefaultInstance.ScmLoginError += ScmLoginErrorCb;
            ITeamRepository[] repos = TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories();
            ITeamRepository repo = null;
            // With no connected repositories, the user is warned and offered a new connection; if
            // that returns null, the picker is skipped entirely.
            if (repos == null || repos.Length == 0)
            {
                MessageDialog.Warn(JazzScmScciResourcesUtil.NoConnectedRepositoriesTitle, JazzScmScciResourcesUtil.NoConnectedRepositories);
                repo = RepositoryConnectionUtils.CreateNewRepositoryConnection(this);
            }
            else
            {
                // When several repositories are connected, the picker always starts from the first
                // one in the list.
                repo = repos[0];
            }

            if (repo != null)
            {
                WorkspaceStreamPickerDataContext dataContext = new WorkspaceStreamPickerDataContext(repo, true, false, true);
                WorkspaceStreamPickerDialog dialog = new WorkspaceStreamPickerDialog(this, dataContext);
                WPFUtil.ShowModalDialog(dialog);

                // The load wizard starts only if the picker closed with a true result; a cancelled
                // or closed picker leaves the result false or null.
                if (dialog.DialogResult.GetValueOrDefault() && dialog.DialogResult != null)
                {
                    WorkspaceStreamItem workspace = dataContext.SelectedWorkspace;
                    // The chosen workspace is looked up again by its own repository URL, because
                    // it may belong to a different repository than the one the picker started
                    // from.
                    ITeamRepository selectedRepo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(workspace.Workspace.repositoryUrl);
                    // The wizard loads the chosen workspace by item ID, with an empty string array
                    // and the default load option.
                    LoadWizardData wizardData = new LoadWizardData(this, selectedRepo, workspace.Workspace.ItemId, new string[] { }, LoadWizardData.LoadRepoOption.Default);
                    wizardData.Show();
                }
            }
            TransportErrorEventMediator.DefaultInstance.ScmLoginError -= ScmLoginErrorCb;
        }

        /// <summary>
        /// The EventHandler for the modifyMsScciPreferences Click event
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">RoutedEventArgs</param>
        private void modifyMsScciPreferences_Click(object sender, RoutedEventArgs e)
        {
            // Preferences are edited locally, so no login-error subscription is made around this
            // dialog.
            PreferenceWindow dialog = new PreferenceWindow(this);
            WPFUtil.ShowModalDialog(dialog);
        }

        /// <summary>
        /// The EventHandler for the accessHelp Click event
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">RoutedEventArgs</param>
        private void accessHelp_Click(object sender, RoutedEventArgs e)
        {
            HelpUtil.ShowMainHelpPage();
        }

        /// <summary>
        /// The EventHandler for the createRepository Click event
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">RoutedEventArgs</param>
        private void createRepository_Click(object sender, RoutedEventArgs e)
        {
            // Creating a connection logs in to a server, so version-mismatch failures during it
            // are also shown through ScmLoginErrorCb.
            TransportErrorEventMediator.DefaultInstance.ScmLoginError += ScmLoginErrorCb;
            RepositoryConnectionUtils.CreateNewRepositoryConnection(this);
            TransportErrorEventMediator.DefaultInstance.ScmLoginError -= ScmLoginErrorCb;
        }

        /// <summary>
        /// The EventHandler for the openForum Click event
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">RoutedEventArgs</param>
        private void openForum_Click(object sender, RoutedEventArgs e)
        {
            // Opens the forum page through HelpUtil; no dialog or subscription is involved.
            HelpUtil.ShowForumPage();
        }

        /// <summary>
        /// The EventHandler for the reportBug Click event
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">RoutedEventArgs</param>
        private void reportBug_Click(object sender, RoutedEventArgs e)
        {
            // Opens the page for filing a bug through HelpUtil.
            HelpUtil.ShowFileBugPage();
        }

        /// <summary>
        /// The EventHandler for the about Click event
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">RoutedEventArgs</param>
        private void about_Click(object sender, RoutedEventArgs e)
        {
            // The about dialog is owned by this control and shown modally, so the handler returns
            // only after it closes.
            AboutRTC dialog = new AboutRTC(this);
            WPFUtil.ShowModalDialog(dialog);
        }
    }
}
