/*
 * Repairs a sandbox's metadata and offers that repair to the user after a crash or when migration
 * is needed. RepairMetadata first logs in to every known repository and stops with an error dialog
 * at the first one left logged out, then runs the repair as a blocking background operation with
 * progress. RepairRequired and MigrateRequired differ only in wording: each opens a modeless
 * prompt that carries the sandbox path in ModelessData, and a shared click handler starts
 * RepairMetadata for that sandbox when the user answers OK.
 */
using System;
using com.ibm.team.repository.client;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.scm.ui.resources;
using Alias = com.ibm.team.scm.ui.resources.SCMUILibraryResources;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.foundation.core.client;
using com.ibm.team.filesystem.client;

namespace com.ibm.team.scm.ui.util
{
    public class RepairUtil
    {
        public static String CRASH_DETECTED_TITLE = Alias.CRASH_DETECTED_TITLE;
        public static String REBUILD_MESSAGE = Alias.REBUILD_MESSAGE_PART1;
        public static String MIGRATION_REQUIRED_TITLE = Alias.MIGRATION_REQUIRED_TITLE;
        public static String MIGRATE_MESSAGE = Alias.MIGRATE_MESSAGE_PART1;

        public static void RepairMetadata(System.Windows.DependencyObject parent, string sandbox)
        {
            TeamRepositoryClient tmClient = TeamRepositoryClient.DefaultInstance;
            ITeamRepository[] repositories = tmClient.GetTeamRepositories();
            foreach (ITeamRepository repo in repositories)
            {
                // A single repository left logged out aborts the repair before any metadata is
                // touched.
                CommonLoginUtils.Login(parent, repo);
                if (repo.State != TeamRepositoryState.LOGGED_IN)
                {
                    string connName = repo.ConnectionInfo.Name;

                    string title = null;
                    string messageId = null;
                    string userAction = null;
                    string userExplanation = null;
                    // An empty error message is read as the user cancelling the login and a
                    // non-empty one as a failed login, and in that case the message text is put
                    // into the title shown.
                    bool notFailed = String.IsNullOrEmpty(repo.ErrorMessage);
                    if (notFailed)
                    {
                        title = string.Format(Alias.REPAIR_FAILED_LOGIN_CANCEL, connName);
                        messageId = Alias.REPAIR_FAILED_LOGIN_CANCEL_MessageId;
                        userAction = Alias.REPAIR_FAILED_LOGIN_CANCEL_UserAction;
                        userExplanation = Alias.REPAIR_FAILED_LOGIN_CANCEL_UserExplanation;
                    }
                    else
                    {
                        title = string.Format(Alias.REPAIR_FAILED_LOGIN_ERROR, connName, repo.ErrorMessage);
                        messageId = Alias.REPAIR_FAILED_LOGIN_ERROR_MessageId;
                        userAction = Alias.REPAIR_FAILED_LOGIN_ERROR_UserAction;
                        userExplanation = Alias.REPAIR_FAILED_LOGIN_ERROR_UserExplanation;
                    }
                    MessageDetails md = new MessageDetails(title, messageId, userAction, userExplanation);
                    MessageDialog.Error(Alias.REPAIR_FAILED_TITLE, md);
                    return;
                }
            }

            ProgressMonitorDialog progressDialog = new ProgressMonitorDialog(parent, Alias.PROGRESS_INFORMATION);
            OperationRunner<object, bool> operationRunner = new OperationRunner<object, bool>(progressDialog);
            // Runs blocking, and all ten units of progress go to the repair call.
            operationRunner.IsBlocking = true;
            operationRunner.Run((nullObject, monitor) =>
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, Alias.REPAIRING_METADATA, 10);
                try
                {
                    FilesystemClient fsClient = FilesystemClient.DefaultInstance;
                    return fsClient.Repair(sandbox, new SubProgressMonitor(monitor, 10));
                }
                finally
                {
                    monitor.Done();
                }
            }, null /*ignore cancellation */,
            (nullObj, result, isCancelled, error) =>
            {
                if (isCancelled)
                {
                    return;
                }
                if (error != null)
                {
                    // An error is shown with the sandbox path in the message and ends the
                    // handling.
                    ExceptionHandler.Handle(Alias.REPAIR_FAILED_TITLE, string.Format(Alias.REPAIR_ERROR, sandbox), error);
                    return;
                }
                // With no repositories the login loop has nothing to check, and after a successful
                // repair the user is told there is no sharing information, with the VS wording
                // when the client context is VS.
                if (repositories.Length <= 0)
                {
                    MessageDialog.Info(SCMUILibraryResources.NO_SHARING_INFO_TITLE, ClientEnvironment.ClientContext == ClientContext.VS
                        ? Alias.NO_SHARING_INFO_MESSAGE_VS : Alias.NO_SHARING_INFO_MESSAGE);
                }
            });
        }

        public static void RepairRequired(string sandbox)
        {
            BasicMessageDialog bmd = new BasicMessageDialog(null, Alias.CRASH_DETECTED_TITLE,
                string.Format(Alias.REBUILD_MESSAGE_PART1, sandbox) + Alias.REBUILD_MESSAGE_PART2
                , System.Drawing.SystemIcons.Question, BasicMessageDialog.OK_Cancel, System.Windows.MessageBoxResult.OK, new[] { Alias.REPAIR_NOW, Alias.REPAIR_LATER });
            // The sandbox travels with the modeless window so the click handler, which gets no
            // other context, knows what to repair.
            bmd.ModelessData = sandbox;
            bmd.ButtonClickEvent += new EventHandler<BasicMessageDialog.ButtonClickEventArgs>(Rebuild_ButtonClickEvent);
            WPFUtil.ShowWindow(bmd);
        }

        public static void MigrateRequired(string sandbox)
        {
            BasicMessageDialog bmd = new BasicMessageDialog(null, Alias.MIGRATION_REQUIRED_TITLE,
                string.Format(Alias.MIGRATE_MESSAGE_PART1, sandbox) + Alias.REBUILD_MESSAGE_PART2
                , System.Drawing.SystemIcons.Question, BasicMessageDialog.OK_Cancel, System.Windows.MessageBoxResult.OK, new[] { Alias.MIGRATE_NOW, Alias.MIGRATE_LATER });
            bmd.ModelessData = sandbox;
            // Migration reuses the rebuild handler, so confirming it runs the same metadata
            // repair.
            bmd.ButtonClickEvent += new EventHandler<BasicMessageDialog.ButtonClickEventArgs>(Rebuild_ButtonClickEvent);
            WPFUtil.ShowWindow(bmd);
        }

        private static void Rebuild_ButtonClickEvent(object sender, BasicMessageDialog.ButtonClickEventArgs e)
        {
            // Only OK starts the repair, and any other result leaves the sandbox as it is; the
            // repair runs with no parent window and uses the sandbox stored on the dialog.
            if (e.Result == System.Windows.MessageBoxResult.OK)
            {
                RepairMetadata(null, e.ModelessData as string);
            }
        }

    }
}
