/*
 * Opens a single selected port change, or a property or content change detail, in a compare
 * editor. Before building the operation, CreateOperation may show modal warnings: one when the
 * item is ignored in the sandbox, one when the built-in compare would hide outgoing changes. It
 * then builds an OpenChangeInCompareEditorOperation; the property variant also passes the change
 * detail id. The ignored check locates the item in the sandbox and reads its properties inside a
 * blocking progress run. ValidateOperation limits execution to one qualifying item, while
 * ShouldContributeMenu also accepts a same-kind multi-item selection when deciding whether to show
 * the entry.
 */
namespace com.ibm.team.filesystem.ui.handlers.port
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Input;
    using System.Diagnostics;


    using com.ibm.team.filesystem.client.operations.port;

    using com.ibm.team.filesystem.common.wrappers;

    using com.ibm.team.filesystem.rest.client.patch;
    using com.ibm.team.filesystem.rest.client.resource;

    using com.ibm.team.filesystem.ui.resources;

    using com.ibm.team.foundation.core.operations;
    using com.ibm.team.foundation.core.operationrunner;
    using com.ibm.team.foundation.ui.operationrunner;
    using com.ibm.team.foundation.ui.dialogs;
    using com.ibm.team.foundation.ui.wpf;
    using com.ibm.team.foundation.core.preferences;

    using com.ibm.team.filesystem.client.operations;
    using com.ibm.team.filesystem.client;
    using com.ibm.team.foundation.ui.util;

    using com.ibm.team.RTC.NET.diagnostic;

    using com.ibm.team.foundation.core.io;
    using com.ibm.team.scm.common;

    /// <summary> Handler for opening a port change or a change detail in the compare editor</summary>
    public class OpenChangeInCompareEditorHandler : AbstractPortOperationHandler
    {
        public OpenChangeInCompareEditorHandler(DependencyObject parent, RoutedUICommand command, List<PCTreeItem> selection, string repositoryUrl, string workspaceId, string componentId)
            : base(parent, command, selection, repositoryUrl, workspaceId, componentId)
        {
        }
        public override string ActionTitle
        {
            get {
                return FilesystemUILibraryResources.OpenInCompareEditor_Title;
            }
        }

        protected override string ErrorMessage
        {
            get {
                return FilesystemUILibraryResources.OpenInCompareEditor_Failed;
            }
        }

        public override com.ibm.team.foundation.ui.registry.ContributedMenuItem GetContributedMenuItem()
        {
            com.ibm.team.foundation.ui.registry.ContributedMenuItem cmi = base.GetContributedMenuItem();
            cmi.MenuGroup = com.ibm.team.foundation.ui.registry.MenuGroup.OpenChange;
            cmi.Relevance = 5;
            return cmi;
        }

        /// <summary>
        /// Opens the compare editor for a single selected port change, or for a selected
        /// property or content change detail.
        /// </summary>
        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {

            // Only a single item can be compared; any other count yields no operation.
            if (Selection == null || Selection.Count != 1)
            {
                return null;
            }

            PCTreeItem selectedItem = Selection[0];
            // The item's CFA is passed to the operation and also serves as the sandbox for the
            // ignored-resource lookup.
            string cfaName = selectedItem.CFA;

            string selectedVersionableName; 
            // The warning needs both an ignored item and a name to put in the message. Either way
            // the compare still goes ahead afterwards.
            if (IsIgnoredResourceAndNeedWarning(selectedItem, out selectedVersionableName) && selectedVersionableName != null)
            {
                // warn that ignored file cannot be diffed
                WarnForIgnoredResource(selectedVersionableName);
            }

            // warn about hiding outgoing changes
            if (IsWarningNeededForHiddenOutgoingChange(selectedItem))
            {
                ShowWarningForHiddenOutgoingChanges();
            }
            // A port item needs a PortChangeWrapper handle and a detail needs a
            // ChangeDetailWrapper handle. Any other combination, including a detail that is
            // neither a property nor a content change, falls through to return null.
            if (selectedItem.Type == PCTreeItemType.PORT_CHANGE_ITEM)
            {
                // show file content diff for file port change
                if (selectedItem.Handle is PortChangeWrapper)
                {
                    PortChangeWrapper portChange = selectedItem.Handle as PortChangeWrapper;
                    string portId = portChange.VersionableItemId;
                    // diff file or folder
                    return new OpenChangeInCompareEditorOperation(RepositoryUrl, WorkspaceId, ComponentId, cfaName, portId, portChange.VersionableName);
                }
            }
            else if (selectedItem.Type == PCTreeItemType.PORT_CHANGE_DETAIL)
            {
                if (selectedItem.Handle is ChangeDetailWrapper)
                {   
                    ChangeDetailWrapper changeDetail = selectedItem.Handle as ChangeDetailWrapper;
                    // Property changes pass true and the change detail id so the operation
                    // compares attributes of that detail. Content changes use the same arguments
                    // as a whole port.
                    if (IsPropertyChange(changeDetail))
                    {
                        // compare attributes for ported changeset
                        return new OpenChangeInCompareEditorOperation(RepositoryUrl, WorkspaceId, ComponentId, cfaName, changeDetail.VersionableItemId, changeDetail.VersionableName, true, changeDetail.ChangeDetailId);
                    }
                    else if (IsContentChange(changeDetail))
                    {
                        // diff content for ported changeset
                        return new OpenChangeInCompareEditorOperation(RepositoryUrl, WorkspaceId, ComponentId, cfaName, changeDetail.VersionableItemId, changeDetail.VersionableName);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns properties.Ignored for the item's sandbox copy, and false when the item cannot
        /// be identified or its properties cannot be read. The out name is set only from a port
        /// handle or a property or content detail. For other items it stays null, which makes the
        /// caller skip the warning.
        /// </summary>
        private bool IsIgnoredResourceAndNeedWarning(PCTreeItem treeitem, out string versionableName)
        {
            versionableName = null;

            string versionableItemId = null;
            // Every branch that sets versionableItemId also overwrites this type, so any lookup
            // uses the wrapper's own type.
            string versionableType = "file";
            // Tested by handle type rather than tree item type, so any item whose handle is a
            // PortChangeWrapper takes this branch.
            if (treeitem.Handle is PortChangeWrapper)
            {
                PortChangeWrapper portChange = treeitem.Handle as PortChangeWrapper;
                versionableItemId = portChange.VersionableItemId;
                versionableType = portChange.VersionableType;
                versionableName = portChange.VersionableName;
            }
            else if (treeitem.Type == PCTreeItemType.PORT_CHANGE_DETAIL)
            {
                if (treeitem.Handle is ChangeDetailWrapper)
                {   
                    ChangeDetailWrapper changeDetail = treeitem.Handle as ChangeDetailWrapper;
                    if (IsPropertyChange(changeDetail) || IsContentChange(changeDetail))
                    {
                        versionableItemId = changeDetail.VersionableItemId;
                        versionableType = changeDetail.VersionableType;
                        versionableName = changeDetail.VersionableName;
                    }
                }
            }

            // No id means nothing to look up, so the item counts as not ignored.
            if (versionableItemId != null)
            {
                // get the properties for the item from the sandbox
                ResourcePropertiesDTO properties = GetResourceProperties(treeitem.CFA, versionableItemId, versionableType);
                if (properties != null)
                {
                    return properties.Ignored;
                }
            }
            return false;
        }

        /// <summary>
        /// Formats the item name into the ignored-resource message and shows it in a modal OK-only
        /// warning dialog. It returns nothing, so the compare proceeds regardless.
        /// </summary>
        private void WarnForIgnoredResource(string versionableName)
        {
            string title = FilesystemUILibraryResources.MergeChangeAction_IgnoredResourceTitle;
            string message = string.Format(FilesystemUILibraryResources.MergeChangeAction_IgnoredResourceMessage, versionableName);

            WPFUtil.ShowModalDialog(new BasicMessageDialog(Parent, title, message, System.Drawing.SystemIcons.Warning, BasicMessageDialog.OK, MessageBoxResult.OK));
        }

        private void ShowWarningForHiddenOutgoingChanges()
        {
            string title = FilesystemUILibraryResources.OpenInCompareEditor_HidingOutgoingChangesTitle;
            string message = FilesystemUILibraryResources.OpenInCompareEditor_HidingOutgoingChangesMessage;

            BasicMessageDialog dialog = new BasicMessageDialog(Parent, title, message, System.Drawing.SystemIcons.Warning, BasicMessageDialog.OK, MessageBoxResult.OK);
            ShowDialogWithRememberDecision(dialog, "compare_change_hide_warning_outgoing_changes_hidded");
        }


        private static bool IsPreferenceSetToHideWarning()
        {
            return com.ibm.team.scm.common.preferences.ScmPreferences.Instance.HideWarningForHiddenOutgoingChangesInCompare;
        }

        /// <summary>
        /// Public and static so the rule can be checked without a handler. External compare editors
        /// never trigger it. Otherwise a port item or a content change detail needs the warning
        /// unless the hide preference is set. Example: with the preference off, a property detail
        /// returns false and a content detail returns true.
        /// </summary>
        public static bool IsWarningNeededForHiddenOutgoingChange(PCTreeItem treeitem)
        {
            if (OpenCompareEditor.Options.UseExternalEditor)
            {
                // external compare, no warning needed
                return false;
            }

            bool isHideWarningEnabled = IsPreferenceSetToHideWarning();
            if (treeitem.Type == PCTreeItemType.PORT_CHANGE_ITEM)
            {
                return !isHideWarningEnabled;

            }
            if (treeitem.Type == PCTreeItemType.PORT_CHANGE_DETAIL && IsContentChange(treeitem.Handle as ChangeDetailWrapper))
            {
                // warn for outgoing changes only 'content' changes. nothing for folder/property changes because those don't show it
                return !isHideWarningEnabled;
            }

            return false;

        }

        /// <summary>
        /// Finds the versionable in the sandbox, joins the found relative path onto the sandbox
        /// root and, if that path validates, reads its resource properties. The work runs in an
        /// OperationRunner with a progress dialog, and its ten work units are split five for the
        /// lookup and five for the read. The delegate writes into a captured local that is returned
        /// at the end, which relies on IsBlocking so the value is read after the run.
        /// </summary>
        private ResourcePropertiesDTO GetResourceProperties(string sandbox, string versionableId, string versionableType)
        {
            ResourcePropertiesDTO resultPropertiesDto = null;
            new OperationRunner<object, object>(new ProgressMonitorDialog(Parent, FilesystemUILibraryResources.MergeAction_ProgressDialogTitle)) { IsBlocking = true }.Run(
                delegate(object input, IProgressMonitor monitor)
                {
                    monitor.BeginWork(FilesystemUILibraryResources.GeneralProgressMessage, 10);
                    String gapPath = FilesystemClient.DefaultInstance.FindShareableInSandbox(sandbox, RepositoryUrl, WorkspaceId, ComponentId, versionableId,
                                                                                            versionableType, new SubProgressMonitor(monitor, 5));
                    // A null path means the item was not found in the sandbox, and the result
                    // stays null.
                    if (gapPath != null)
                    {
                        // ResilientPath.Combine joins the sandbox root with the found path, and
                        // ValidatePath must accept it before properties are read.
                        String path = ResilientPath.Combine(sandbox, gapPath);
                        if (ResilientPath.ValidatePath(path))
                        {
                            resultPropertiesDto = FilesystemClient.DefaultInstance.GetResourceProperties(sandbox, path,
                                        false, new SubProgressMonitor(monitor, 5));
                        }
                    }

                    return null;
                },
                null,
                delegate(object input, object result, bool cancelled, System.Exception error)
                {
                    // Failures are only traced at Info level. The method then returns null, so the
                    // caller treats the item as not ignored.
                    if (error != null)
                    {
                        RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "OpenChangeInCompareEditorHandler:GetResourceProperties - " +
                                                                                "Failed to get resource properties: " + error);
                    }
                }
         );
            return resultPropertiesDto;
        }


        /// <summary>
        /// Both checks test the DTO's runtime type, so a detail with any other DTO type, such as a
        /// move, is neither.
        /// </summary>
        private static bool IsPropertyChange(ChangeDetailWrapper changeDetail)
        {
            return changeDetail.ChangeDetailDto is PropertyChangeDetailDTO;
        }

        private static bool IsContentChange(ChangeDetailWrapper changeDetail)
        {
            return changeDetail.ChangeDetailDto is ContentChangeDetailDTO;
        }

        /// <summary>
        /// Execution is allowed only for the single-item selections that ValidateOperation accepts.
        /// </summary>
        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            return ValidateSelection(Selection);
        }

        internal override bool ValidateSelection(List<PCTreeItem> selection)
        {
            return ValidateOperation(selection, RepositoryUrl, WorkspaceId, ComponentId);
        }

        /// <summary>
        /// Requires exactly one item. Any port change item qualifies; a change detail qualifies
        /// only with a ChangeDetailWrapper handle holding a property or content DTO.
        /// </summary>
        public static bool ValidateOperation(List<PCTreeItem> selection, string repositoryUrl, string workspaceId, string componentId)
        {
            if (selection == null || selection.Count != 1)
            {
                return false;
            }
            PCTreeItem pcTreeItem = selection[0];
            if (pcTreeItem.Type == PCTreeItemType.PORT_CHANGE_ITEM)
            {
                return true;
            }
            if (pcTreeItem.Type == PCTreeItemType.PORT_CHANGE_DETAIL)
            {
                // Opening change set details is only supported to open file content compare and properties compare editors
                ChangeDetailWrapper changeDetail = pcTreeItem.Handle as ChangeDetailWrapper;
                return changeDetail != null && (IsPropertyChange(changeDetail) || IsContentChange(changeDetail));
            }
            return false;
        }

        /// <summary>
        /// Decides whether the menu entry appears, and is looser than ValidateOperation. A single
        /// item is judged by the same rules. Several items pass when all are port change items, or
        /// when all are change details whose DTOs share one runtime type that is property or
        /// content. Example: two content details give true, while a content detail plus a property
        /// detail give false.
        /// </summary>
        public bool ShouldContributeMenu()
        {
            if (Selection == null || Selection.Count < 1)
            {
                return false;
            }
            PCTreeItem firstItem = Selection[0];
            if (Selection.Count == 1)
            {
                // OpenChangeInCompareEditorHandler on change set detail means that the command will diff file/properties
                if (firstItem.Type == PCTreeItemType.PORT_CHANGE_ITEM)
                {
                    return true;
                }
                if (firstItem.Type == PCTreeItemType.PORT_CHANGE_DETAIL)
                {
                    ChangeDetailWrapper changeDetail = firstItem.Handle as ChangeDetailWrapper;
                    return changeDetail != null && (IsPropertyChange(changeDetail) || IsContentChange(changeDetail));
                }
                return false;
            }
            // Multi file compare possible for multiple ports
            if (firstItem.Type == PCTreeItemType.PORT_CHANGE_ITEM)
            {
                foreach (PCTreeItem treeItem in Selection)
                {
                    if (treeItem.Type != PCTreeItemType.PORT_CHANGE_ITEM)
                    {
                        return false;
                    }
                }
                return true;
            }
            if (firstItem.Type == PCTreeItemType.PORT_CHANGE_DETAIL)
            {
                // Multi file compare possible for multiple change set details as long as they are of the same type (property, content)
                ChangeDetailWrapper changeDetail = firstItem.Handle as ChangeDetailWrapper;
                // Because && binds tighter than ||, this rejects a null wrapper or a first detail
                // that is neither a property nor a content change.
                if (changeDetail == null || !IsPropertyChange(changeDetail) && !IsContentChange(changeDetail))
                {
                    return false;
                }
                ChangeDetailDTO dto = changeDetail.ChangeDetailDto;
                foreach (PCTreeItem treeItem in Selection)
                {
                    if (treeItem.Type != PCTreeItemType.PORT_CHANGE_DETAIL)
                    {
                        return false;
                    }
                    ChangeDetailWrapper temp = treeItem.Handle as ChangeDetailWrapper;   
                    if (temp == null)
                    {   
                        return false;
                    }
                    // Comparing runtime types against the first DTO keeps the selection to one
                    // kind of change.
                    if (dto.GetType() != temp.ChangeDetailDto.GetType())
                    {
                        return false;
                    }
                }
                return true;
            }
            return true;
        }
    }
}
