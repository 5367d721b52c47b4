/*
 * Builds the WPF command bindings for the reports tree. Each Create...CommandBinding pairs a
 * command from ReportsUICommands with an executed handler and a can-execute handler, and every
 * can-execute handler here sets CanExecute to true. Most executed handlers read the selected
 * ReportsTreeViewItem from a TreeView passed as the command parameter, while copy URL and
 * set-default expect the ReportWrapper itself. Server changes run through an OperationRunner in
 * two steps: a work method calls ReportsClient against the repository found from the wrapper's
 * URL, then a Finish method either reports the exception or updates the wrapper and tree item. A
 * ReportItemWrapper or ReportFolderItemWrapper carries the wrapper, tree item and new name from
 * one step to the next.
 */
using System;
using System.Windows.Input;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.foundation.core.wrappers;
using System.Diagnostics.CodeAnalysis;
using com.ibm.team.process.common;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.reports.client;
using com.ibm.team.reports.client.wrappers;
using com.ibm.team.reports.data;
using com.ibm.team.reports.util;
using com.ibm.team.reports.resources;

namespace com.ibm.team.reports.commands
{
    /// <summary>
    /// Holds no state; every member is static, and each binding wires a command to handlers defined
    /// in this class.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class ReportsUICommandHandlers
    {
        //-----------------Refresh--------------------------------------
        public static CommandBinding CreateRefreshCommandBinding()
        {
            // The handlers are method groups converted to the delegate types that CommandBinding
            // takes. Because the can-execute handler always allows the command, any menu item
            // bound to Refresh stays enabled whatever is selected.
            return new CommandBinding(ReportsUICommands.Refresh, CmdExecuted_Refresh, CmdCanExecute_Refresh);
        }

        private static void CmdCanExecute_Refresh(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private static void CmdExecuted_Refresh(object sender, ExecutedRoutedEventArgs e)
        {
            // The command does nothing unless the parameter is a TreeView whose selected item is a
            // ReportsTreeViewItem. The tree's Dispatcher is passed to ReportsUtil.Refresh together
            // with the item and its data provider.
            object parameter = e.Parameter;
            if (parameter is System.Windows.Controls.TreeView)
            {
                System.Windows.Controls.TreeView tree = (System.Windows.Controls.TreeView)parameter;
                ReportsTreeViewItem viewItem = tree.SelectedItem as ReportsTreeViewItem;
                if (viewItem != null)
                {
                    ReportsUtil.Refresh(viewItem, com.ibm.team.reports.util.ReportsUtil.GetDataProvider(viewItem), tree.Dispatcher);
                }
            }
        }

        //-----------------Open Report--------------------------------------
        public static CommandBinding CreateOpenReportCommandBinding()
        {
            return new CommandBinding(ReportsUICommands.OpenReport, CmdExecuted_OpenReport, CmdCanExecute_OpenReport);
        }

        private static void CmdCanExecute_OpenReport(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private static void CmdExecuted_OpenReport(object sender, ExecutedRoutedEventArgs e)
        {
            // The report page opens only for a selected ReportsTreeViewItem. Any other parameter,
            // or any other kind of selection, is silently ignored.
            object parameter = e.Parameter;
            if (parameter is System.Windows.Controls.TreeView)
            {
                System.Windows.Controls.TreeView tree = (System.Windows.Controls.TreeView)parameter;
                ReportsTreeViewItem item = tree.SelectedItem as ReportsTreeViewItem;
                if (item != null)
                {
                    ReportsUtil.ShowReportsPage(item);
                }
            }
        }


        //-----------------Copy Report URL--------------------------------------
        public static CommandBinding CreateCopyURLCommandBinding()
        {
            return new CommandBinding(ReportsUICommands.CopyURL, CmdExecuted_CopyURL, CmdCanExecute_CopyURL);
        }

        private static void CmdCanExecute_CopyURL(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private static void CmdExecuted_CopyURL(object sender, ExecutedRoutedEventArgs e)
        {
            // Unlike the tree-based handlers, this one expects the ReportWrapper itself as the
            // command parameter. Any exception from building or copying the URL is shown in an
            // error dialog instead of propagating.
            try
            {
                ReportWrapper wrapper = e.Parameter as ReportWrapper;
                if (wrapper != null)
                {
                    ClipboardUtils.CopyUrlToClipboard(wrapper.WebURI);
                }
            }
            catch (Exception ex)
            {
                MessageDetails details = new MessageDetails(ex.Message);
                MessageDialog.Error(CommonMessages.ERROR_TITLE, details);
            }
        }

        //-----------------Create Report --------------------------------------
        public static CommandBinding CreateNewReportCommandBinding()
        {
            return new CommandBinding(ReportsUICommands.CreateReport, CmdExecuted_CreateReport, CmdCanExecute_CreateReport);
        }

        private static void CmdCanExecute_CreateReport(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private static void CmdExecuted_CreateReport(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                object parameter = e.Parameter;
                if (parameter is System.Windows.Controls.TreeView)
                {
                    System.Windows.Controls.TreeView tree = (System.Windows.Controls.TreeView)parameter;
                    ReportsTreeViewItem viewItem = tree.SelectedItem as ReportsTreeViewItem;
                    // The selected item, which may be null, goes straight to
                    // ReportsUtil.GetProjectArea. When that yields no project area,
                    // GetCreateReportURI returns null, and null is what OpenInWebBrowser receives.
                    // Exceptions from any of these calls end in the error dialog below.
                    ReportsUtil.OpenInWebBrowser(GetCreateReportURI(ReportsUtil.GetProjectArea(viewItem)));
                }
            }
            catch (Exception ex)
            {
                MessageDetails details = new MessageDetails(ex.Message);
                MessageDialog.Error(CommonMessages.ERROR_TITLE, details);
            }
        }

        /// <summary>
        /// Builds the web URL for the new-report action of a project area from its repository URI.
        /// For example, a URI ending in ".../ccm" becomes ".../ccm/", and the project "My Project"
        /// is escaped to "My%20Project", giving
        /// ".../ccm/web/projects/My%20Project#action=com.ibm.team.reports.newReport". Returns null
        /// when pArea is null.
        /// </summary>
        private static string GetCreateReportURI(ProjectAreaWorkingCopy pArea)
        {
            string uri = null;
            if (pArea != null)
            {
                uri = pArea.Parent.ConnectionInfo.RepositoryURI;
                // A slash is added only when it is missing, so "web/projects/" is neither doubled
                // nor run into the last path segment.
                if (!uri.EndsWith("/"))
                {
                    uri += "/";
                }
                // Escaping keeps spaces and reserved characters in the name from breaking the
                // path. A null name stays null, and concatenating null adds nothing, so the URL
                // then has "web/projects/" followed directly by the fragment.
                string projName = pArea.DTO.Name != null ? Uri.EscapeDataString(pArea.DTO.Name) : pArea.DTO.Name;
                uri += "web/projects/" + projName + "#action=com.ibm.team.reports.newReport";
            }
            return uri;
        }

        //-----------------Rename Report --------------------------------------
        public static CommandBinding CreateRenameReportCommandBinding()
        {
            return new CommandBinding(ReportsUICommands.RenameReport, CmdExecuted_RenameReport, CmdCanExecute_RenameReport);
        }

        private static void CmdCanExecute_RenameReport(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private static void CmdExecuted_RenameReport(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                object parameter = e.Parameter;
                ReportsTreeViewItem viewItem = null;
                if (parameter is System.Windows.Controls.TreeView)
                {
                    System.Windows.Controls.TreeView tree = (System.Windows.Controls.TreeView)parameter;
                    viewItem = tree.SelectedItem as ReportsTreeViewItem;
                }

                // Only a report handle goes on. Folder items fail this check and are renamed
                // through the separate RenameFolder command.
                if (viewItem == null || !(viewItem.Handle is ReportWrapper))
                {
                    return;
                }

                ReportWrapper wrapper = (ReportWrapper)viewItem.Handle;
                // The command parameter is passed to InputDialog as a DependencyObject (null when
                // it is not one), and the report's current name is given as the initial text.
                InputDialog inputDialog = new InputDialog(parameter as System.Windows.DependencyObject,
                ReportsUIResources.RenameReportDlgTitle,
                ReportsUIResources.RenameReportLabel, wrapper.Name);
                WPFUtil.ShowModalDialog(inputDialog);
                // A null or empty result ends the command before any server call, so a report is
                // never renamed to an empty name.
                if (String.IsNullOrEmpty(inputDialog.Result))
                {
                    return;
                }

                // The new name travels inside the item wrapper because FinishRenameReport runs
                // only after the server call and needs the tree item, the wrapper and the name
                // together.
                ReportItemWrapper itemWrapper = new ReportItemWrapper(wrapper, viewItem) { NewName = inputDialog.Result };

                // The viewer is tied to the dispatcher of the current thread, which is the one
                // running this command handler.
                IProgressViewer viewer = new VsStatusbarProgressViewer(System.Windows.Threading.Dispatcher.CurrentDispatcher, ReportsUIResources.SetDefaultReport);
                OperationRunner<ReportItemWrapper, object> runner = new OperationRunner<ReportItemWrapper, object>(viewer);

                // Run receives the work method, its argument and the completion callback. The
                // completion gets the same argument back along with the result, a cancel flag and
                // any exception.
                runner.Run(RenameReport, itemWrapper, FinishRenameReport);
            }
            finally
            {
                // Marking the event handled in finally covers every path, including the early
                // returns and an empty dialog result, so the routed command stops here.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Work step for the runner. It resolves the team repository from the wrapper's repository
        /// URL and renames the report identified by its QueryUUID. It returns null because the
        /// completion step reads only the argument.
        /// </summary>
        private static object RenameReport(ReportItemWrapper argument, IProgressMonitor monitor)
        {
            // The monitor returned by BeginWork replaces the parameter, and that returned monitor
            // is the one handed to the client call.
            monitor = ProgressMonitorUtil.BeginWork(monitor, ReportsUIResources.RenameReport, WorkWeighting.Huge);

            ITeamRepository teamRepository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(argument.Wrapper.RepositoryURL);
            ReportsClient.DefaultInstance.RenameReport(teamRepository, argument.NewName, argument.Wrapper.QueryUUID, monitor);
            return null;
        }

        /// <summary>
        /// Completion step. On an exception it shows the error and leaves both the tree and the
        /// wrapper unchanged. isCanceled is not consulted, so a run that ends without an exception
        /// counts as success.
        /// </summary>
        private static void FinishRenameReport(ReportItemWrapper argument, object result, bool isCanceled, Exception exception)
        {
            if (exception != null)
            {
                ExceptionHandler.HandleException(ReportsUIResources.RenameReportDlgTitle, exception.Message, exception);
                return;
            }

            // In this chained assignment the wrapper's Name is set first, and the same value then
            // goes to the tree item, so the model and the display show the same name.
            argument.TreeItem.Name = argument.Wrapper.Name = argument.NewName;
        }

        //-----------------Delete Report --------------------------------------
        public static CommandBinding CreateDeleteReportCommandBinding()
        {
            return new CommandBinding(ReportsUICommands.DeleteReport, CmdExecuted_DeleteReport, CmdCanExecute_DeleteReport);
        }

        private static void CmdCanExecute_DeleteReport(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private static void CmdExecuted_DeleteReport(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                object parameter = e.Parameter;
                ReportsTreeViewItem viewItem = null;
                if (parameter is System.Windows.Controls.TreeView)
                {
                    System.Windows.Controls.TreeView tree = (System.Windows.Controls.TreeView)parameter;
                    viewItem = tree.SelectedItem as ReportsTreeViewItem;
                }

                // Only report items can be deleted through this command; folders fail the check
                // and use DeleteFolder.
                if (viewItem == null || !(viewItem.Handle is ReportWrapper))
                {
                    return;
                }

                // The confirmation defaults to No, and anything other than an explicit Yes returns
                // before any server work.
                if (MessageDialog.YesNo(ReportsUIResources.ConfirmDeleteDlgTitle,
                    string.Format(ReportsUIResources.DeleteReportMsg, viewItem.Name), System.Windows.MessageBoxResult.No) != System.Windows.MessageBoxResult.Yes)
                {
                    return;
                }

                IProgressViewer viewer = new VsStatusbarProgressViewer(System.Windows.Threading.Dispatcher.CurrentDispatcher, ReportsUIResources.SetDefaultReport);
                OperationRunner<ReportItemWrapper, object> runner = new OperationRunner<ReportItemWrapper, object>(viewer);

                // The earlier check guarantees that Handle is a ReportWrapper, so the as cast
                // cannot yield null here.
                runner.Run(DeleteReport, new ReportItemWrapper(viewItem.Handle as ReportWrapper, viewItem), FinishDeleteReport);
            }
            finally
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Work step that deletes the report identified by QueryUUID in the repository resolved
        /// from the wrapper's URL.
        /// </summary>
        private static object DeleteReport(ReportItemWrapper argument, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ReportsUIResources.DeleteReport, WorkWeighting.Huge);

            ITeamRepository teamRepository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(argument.Wrapper.RepositoryURL);
            ReportsClient.DefaultInstance.DeleteReport(teamRepository, argument.Wrapper.QueryUUID, monitor);
            return null;
        }
        private static void FinishDeleteReport(ReportItemWrapper argument, object result, bool isCanceled, Exception exception)
        {
            if (exception != null)
            {
                ExceptionHandler.HandleException(ReportsUIResources.DeleteReport, exception.Message, exception);
                return;
            }
            // After a successful delete, the item is removed from its parent so the tree matches
            // the server without a refresh. Parent is dereferenced unchecked, so the deleted item
            // must have one.
            TreeItem item = argument.TreeItem.Parent;
            item.Remove(argument.TreeItem);
        }

        //-----------------Set as default report for project area--------------------------------------
        public static CommandBinding CreateSetDefaultReportCommandBinding()
        {
            return new CommandBinding(ReportsUICommands.SetReportAsDefault, CmdExecuted_SetDefaultReport, CmdCanExecute_SetDefaultReport);
        }

        private static void CmdCanExecute_SetDefaultReport(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private static void CmdExecuted_SetDefaultReport(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // This handler expects the ReportWrapper as the parameter. A null or other
                // parameter returns early, and the finally still marks the command handled.
                ReportWrapper wrapper = e.Parameter as ReportWrapper;
                if (wrapper == null) return;

                IProgressViewer viewer = new VsStatusbarProgressViewer(System.Windows.Threading.Dispatcher.CurrentDispatcher, ReportsUIResources.SetDefaultReport);
                OperationRunner<ReportWrapper, object> runner = new OperationRunner<ReportWrapper, object>(viewer);

                runner.Run(SetReportAsDefault, wrapper, FinishSetReportAsDefault);
            }
            finally
            {
                e.Handled = true;
            }
        }

        private static object SetReportAsDefault(ReportWrapper argument, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ReportsUIResources.SetDefaultReport, WorkWeighting.Huge);

            // The cast to Wrapper is needed to reach RepositoryURL. The server is then asked to
            // make the report with this QueryUUID the default.
            ITeamRepository teamRepository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(((Wrapper)argument).RepositoryURL);
            ReportsClient.DefaultInstance.SetReportAsDefault(teamRepository, argument.QueryUUID, monitor);
            return null;
        }

        /// <summary>
        /// An info dialog naming the report appears only after the server call succeeds. Failures
        /// go to ExceptionHandler instead.
        /// </summary>
        private static void FinishSetReportAsDefault(ReportWrapper argument, object result, bool isCanceled, Exception exception)
        {
            if (exception != null)
            {
                ExceptionHandler.HandleException(ReportsUIResources.SetDefaultReport, exception.Message, exception);
                return;
            }

            MessageDialog.Info(ReportsUIResources.SetDefaultReport, string.Format(ReportsUIResources.SetDefaultReportMsg, argument.Name));
        }

        //-----------------Rename Folder --------------------------------------
        public static CommandBinding CreateRenameFolderCommandBinding()
        {
            return new CommandBinding(ReportsUICommands.RenameFolder, CmdExecuted_RenameFolder, CmdCanExecute_RenameFolder);
        }

        private static void CmdCanExecute_RenameFolder(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private static void CmdExecuted_RenameFolder(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                object parameter = e.Parameter;
                ReportsTreeViewItem viewItem = null;
                if (parameter is System.Windows.Controls.TreeView)
                {
                    System.Windows.Controls.TreeView tree = (System.Windows.Controls.TreeView)parameter;
                    viewItem = tree.SelectedItem as ReportsTreeViewItem;
                }

                // This mirrors the report rename but requires a ReportsFolderWrapper handle. The
                // dialog below reuses the report rename title and label.
                if (viewItem == null || !(viewItem.Handle is ReportsFolderWrapper))
                {
                    return;
                }

                ReportsFolderWrapper wrapper = (ReportsFolderWrapper)viewItem.Handle;
                InputDialog inputDialog = new InputDialog(parameter as System.Windows.DependencyObject,
                ReportsUIResources.RenameReportDlgTitle,
                ReportsUIResources.RenameReportLabel, wrapper.Name);
                WPFUtil.ShowModalDialog(inputDialog);
                // An empty or null name ends the command before any server call.
                if (String.IsNullOrEmpty(inputDialog.Result))
                {
                    return;
                }

                ReportFolderItemWrapper itemWrapper = new ReportFolderItemWrapper(wrapper, viewItem) { NewName = inputDialog.Result };

                IProgressViewer viewer = new VsStatusbarProgressViewer(System.Windows.Threading.Dispatcher.CurrentDispatcher, ReportsUIResources.SetDefaultReport);
                OperationRunner<ReportFolderItemWrapper, object> runner = new OperationRunner<ReportFolderItemWrapper, object>(viewer);

                runner.Run(RenameFolder, itemWrapper, FinishRenameFolder);
            }
            finally
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Work step for a folder rename. It is keyed by FolderUUID rather than QueryUUID, with the
        /// same repository lookup as the report rename.
        /// </summary>
        private static object RenameFolder(ReportFolderItemWrapper argument, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ReportsUIResources.RenameReport, WorkWeighting.Huge);

            ITeamRepository teamRepository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(argument.Wrapper.RepositoryURL);
            ReportsClient.DefaultInstance.RenameFolder(teamRepository, argument.NewName, argument.Wrapper.FolderUUID, monitor);
            return null;
        }

        /// <summary>
        /// Applies the same update as FinishRenameReport to the folder wrapper and its tree item,
        /// and only when no exception was reported.
        /// </summary>
        private static void FinishRenameFolder(ReportFolderItemWrapper argument, object result, bool isCanceled, Exception exception)
        {
            if (exception != null)
            {
                ExceptionHandler.HandleException(ReportsUIResources.RenameReportDlgTitle, exception.Message, exception);
                return;
            }

            argument.TreeItem.Name = argument.Wrapper.Name = argument.NewName;
        }

        //-----------------Delete Report Folder --------------------------------------
        public static CommandBinding CreateDeleteFolderCommandBinding()
        {
            return new CommandBinding(ReportsUICommands.DeleteFolder, CmdExecuted_DeleteFolder, CmdCanExecute_DeleteFolder);
        }

        private static void CmdCanExecute_DeleteFolder(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private static void CmdExecuted_DeleteFolder(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                object parameter = e.Parameter;
                ReportsTreeViewItem viewItem = null;
                if (parameter is System.Windows.Controls.TreeView)
                {
                    System.Windows.Controls.TreeView tree = (System.Windows.Controls.TreeView)parameter;
                    viewItem = tree.SelectedItem as ReportsTreeViewItem;
                }

                if (viewItem == null || !(viewItem.Handle is ReportsFolderWrapper))
                {
                    return;
                }

                // The prompt uses the folder delete message with the item's displayed name. Only
                // Yes continues.
                if (MessageDialog.YesNo(ReportsUIResources.ConfirmDeleteDlgTitle,
                    string.Format(ReportsUIResources.DeleteFolderMsg, viewItem.Name), System.Windows.MessageBoxResult.No) != System.Windows.MessageBoxResult.Yes)
                {
                    return;
                }

                IProgressViewer viewer = new VsStatusbarProgressViewer(System.Windows.Threading.Dispatcher.CurrentDispatcher, ReportsUIResources.SetDefaultReport);
                OperationRunner<ReportFolderItemWrapper, object> runner = new OperationRunner<ReportFolderItemWrapper, object>(viewer);

                runner.Run(DeleteFolder, new ReportFolderItemWrapper(viewItem.Handle as ReportsFolderWrapper, viewItem), FinishDeleteFolder);
            }
            finally
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Work step that deletes the folder identified by FolderUUID in the repository resolved
        /// from the wrapper's URL.
        /// </summary>
        private static object DeleteFolder(ReportFolderItemWrapper argument, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ReportsUIResources.DeleteReport, WorkWeighting.Huge);

            ITeamRepository teamRepository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(argument.Wrapper.RepositoryURL);
            ReportsClient.DefaultInstance.DeleteFolder(teamRepository, argument.Wrapper.FolderUUID, monitor);
            return null;
        }

        private static void FinishDeleteFolder(ReportFolderItemWrapper argument, object result, bool isCanceled, Exception exception)
        {
            if (exception != null)
            {
                ExceptionHandler.HandleException(ReportsUIResources.DeleteReport, exception.Message, exception);
                return;
            }
            // On success the folder's tree item is removed from its parent. As with report delete,
            // the item must have a Parent.
            TreeItem item = argument.TreeItem.Parent;
            item.Remove(argument.TreeItem);
        }
    }
}
