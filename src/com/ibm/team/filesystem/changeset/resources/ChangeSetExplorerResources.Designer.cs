namespace com.ibm.team.filesystem.changeset.resources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class ChangeSetExplorerResources {
        
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ChangeSetExplorerResources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("com.ibm.team.filesystem.changeset.resources.ChangeSetExplorerResources", typeof(ChangeSetExplorerResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string AssociateWorkItem {
            get {
                return ResourceManager.GetString("AssociateWorkItem", resourceCulture);
            }
        }
        
        internal static string ChangeAccessControlMenu {
            get {
                return ResourceManager.GetString("ChangeAccessControlMenu", resourceCulture);
            }
        }

        internal static string ChangeSetDisplayNameWithInAccesibleChange {
            get {
                return ResourceManager.GetString("ChangeSetDisplayNameWithInAccesibleChange", resourceCulture);
            }
        }

        internal static string ChangeSetDisplayNameWithInAccesibleChanges {
            get {
                return ResourceManager.GetString("ChangeSetDisplayNameWithInAccesibleChanges", resourceCulture);
            }
        }

        internal static string ChangeSets {
            get {
                return ResourceManager.GetString("ChangeSets", resourceCulture);
            }
        }
        
        internal static string ChangeSetsRelatedToHeader {
            get {
                return ResourceManager.GetString("ChangeSetsRelatedToHeader", resourceCulture);
            }
        }

        internal static string Collapse {
            get {
                return ResourceManager.GetString("Collapse", resourceCulture);
            }
        }
        
        internal static string Compare {
            get {
                return ResourceManager.GetString("Compare", resourceCulture);
            }
        }
        
        internal static string Compare_Menu {
            get {
                return ResourceManager.GetString("Compare_Menu", resourceCulture);
            }
        }
        
        internal static string CompareBaselineWithBaseline_Menu {
            get {
                return ResourceManager.GetString("CompareBaselineWithBaseline_Menu", resourceCulture);
            }
        }
        
        internal static string CompareCaptionComponent {
            get {
                return ResourceManager.GetString("CompareCaptionComponent", resourceCulture);
            }
        }
        
        internal static string CompareCaptionWorksapce {
            get {
                return ResourceManager.GetString("CompareCaptionWorksapce", resourceCulture);
            }
        }
        
        internal static string CompareEditor {
            get {
                return ResourceManager.GetString("CompareEditor", resourceCulture);
            }
        }
        
        internal static string CompareWith_Menu {
            get {
                return ResourceManager.GetString("CompareWith_Menu", resourceCulture);
            }
        }
        
        internal static string CompareWithBaseline_Menu {
            get {
                return ResourceManager.GetString("CompareWithBaseline_Menu", resourceCulture);
            }
        }
        
        internal static string CompareWithCurrentBaseline_Menu {
            get {
                return ResourceManager.GetString("CompareWithCurrentBaseline_Menu", resourceCulture);
            }
        }

        internal static string CompareWithEachOther_Menu {
            get {
                return ResourceManager.GetString("CompareWithEachOther_Menu", resourceCulture);
            }
        }
        
        internal static string CompareWithOtherRepositoryOrStream {
            get {
                return ResourceManager.GetString("CompareWithOtherRepositoryOrStream", resourceCulture);
            }
        }
        
        internal static string CompareWithPrevious_Menu {
            get {
                return ResourceManager.GetString("CompareWithPrevious_Menu", resourceCulture);
            }
        }
        
        internal static string CompareWithPreviousBaseline {
            get {
                return ResourceManager.GetString("CompareWithPreviousBaseline", resourceCulture);
            }
        }
        
        internal static string CompareWithSnapshot_Menu {
            get {
                return ResourceManager.GetString("CompareWithSnapshot_Menu", resourceCulture);
            }
        }
        
        internal static string CompareWithSnapshotTittle {
            get {
                return ResourceManager.GetString("CompareWithSnapshotTittle", resourceCulture);
            }
        }
        
        internal static string CompareWithWorkspaceStream_Menu {
            get {
                return ResourceManager.GetString("CompareWithWorkspaceStream_Menu", resourceCulture);
            }
        }
        
        internal static string ComputingChildren {
            get {
                return ResourceManager.GetString("ComputingChildren", resourceCulture);
            }
        }
        
        internal static string ComputingComponents {
            get {
                return ResourceManager.GetString("ComputingComponents", resourceCulture);
            }
        }

        internal static string DATE_VALIDATION {
            get {
                return ResourceManager.GetString("DATE_VALIDATION", resourceCulture);
            }
        }
        
        internal static string ErrorAssociateWorkItem {
            get {
                return ResourceManager.GetString("ErrorAssociateWorkItem", resourceCulture);
            }
        }
        
        internal static string ErrorFetchingChangeLog {
            get {
                return ResourceManager.GetString("ErrorFetchingChangeLog", resourceCulture);
            }
        }
        
        internal static string ErrorFilesOperation {
            get {
                return ResourceManager.GetString("ErrorFilesOperation", resourceCulture);
            }
        }
        
        internal static string ErrorInCompare {
            get {
                return ResourceManager.GetString("ErrorInCompare", resourceCulture);
            }
        }
        
        internal static string ErrorOpenChangesets {
            get {
                return ResourceManager.GetString("ErrorOpenChangesets", resourceCulture);
            }
        }
        
        internal static string ErrorOpenCompareEditor {
            get {
                return ResourceManager.GetString("ErrorOpenCompareEditor", resourceCulture);
            }
        }
        
        internal static string ErrorOpenFile {
            get {
                return ResourceManager.GetString("ErrorOpenFile", resourceCulture);
            }
        }
        
        internal static string ErrorRemoveWorkItem {
            get {
                return ResourceManager.GetString("ErrorRemoveWorkItem", resourceCulture);
            }
        }
        
        internal static string Expand {
            get {
                return ResourceManager.GetString("Expand", resourceCulture);
            }
        }
        
        internal static string ExpandChildrenMenu {
            get {
                return ResourceManager.GetString("ExpandChildrenMenu", resourceCulture);
            }
        }
        
        internal static string ExploreChangeSets {
            get {
                return ResourceManager.GetString("ExploreChangeSets", resourceCulture);
            }
        }

        internal static string FetchingChangeSets {
            get {
                return ResourceManager.GetString("FetchingChangeSets", resourceCulture);
            }
        }
        
        internal static string FetchingClient {
            get {
                return ResourceManager.GetString("FetchingClient", resourceCulture);
            }
        }
        
        internal static string FetchingInput {
            get {
                return ResourceManager.GetString("FetchingInput", resourceCulture);
            }
        }
        
        internal static string FetchingUserList {
            get {
                return ResourceManager.GetString("FetchingUserList", resourceCulture);
            }
        }
        
        internal static string FileDeleted {
            get {
                return ResourceManager.GetString("FileDeleted", resourceCulture);
            }
        }
        
        internal static string FilterChangeExplorerMsg {
            get {
                return ResourceManager.GetString("FilterChangeExplorerMsg", resourceCulture);
            }
        }
        
        internal static string FilteredMsg {
            get {
                return ResourceManager.GetString("FilteredMsg", resourceCulture);
            }
        }
        
        internal static string FilteredStr {
            get {
                return ResourceManager.GetString("FilteredStr", resourceCulture);
            }
        }

        internal static string InaccessibleChange {
            get {
                return ResourceManager.GetString("InaccessibleChange", resourceCulture);
            }
        }
        
        internal static string InitializingExplorer {
            get {
                return ResourceManager.GetString("InitializingExplorer", resourceCulture);
            }
        }
        
        internal static string InitializingExplorerMsg {
            get {
                return ResourceManager.GetString("InitializingExplorerMsg", resourceCulture);
            }
        }

        internal static string LoadingBaselines {
            get {
                return ResourceManager.GetString("LoadingBaselines", resourceCulture);
            }
        }
        
        internal static string LoadingChangeSets {
            get {
                return ResourceManager.GetString("LoadingChangeSets", resourceCulture);
            }
        }
        
        internal static string LoadingComponents {
            get {
                return ResourceManager.GetString("LoadingComponents", resourceCulture);
            }
        }
        
        internal static string LoadingStructuralChanges {
            get {
                return ResourceManager.GetString("LoadingStructuralChanges", resourceCulture);
            }
        }
        
        internal static string LocalFileNotFound {
            get {
                return ResourceManager.GetString("LocalFileNotFound", resourceCulture);
            }
        }
        
        internal static string NAME_VALIDATION {
            get {
                return ResourceManager.GetString("NAME_VALIDATION", resourceCulture);
            }
        }
        
        internal static string NoChanges {
            get {
                return ResourceManager.GetString("NoChanges", resourceCulture);
            }
        }
        
        internal static string NoChangeSetsToDisplay {
            get {
                return ResourceManager.GetString("NoChangeSetsToDisplay", resourceCulture);
            }
        }
        
        internal static string NoComment {
            get {
                return ResourceManager.GetString("NoComment", resourceCulture);
            }
        }
        
        internal static string NoIncoming {
            get {
                return ResourceManager.GetString("NoIncoming", resourceCulture);
            }
        }
        
        internal static string NoIncomingMessage {
            get {
                return ResourceManager.GetString("NoIncomingMessage", resourceCulture);
            }
        }
        
        internal static string NoOutgoing {
            get {
                return ResourceManager.GetString("NoOutgoing", resourceCulture);
            }
        }
        
        internal static string NoOutgoingMessage {
            get {
                return ResourceManager.GetString("NoOutgoingMessage", resourceCulture);
            }
        }
        
        internal static string NoRelatedChanges_Message {
            get {
                return ResourceManager.GetString("NoRelatedChanges_Message", resourceCulture);
            }
        }
        
        internal static string NoRelatedChanges_Title {
            get {
                return ResourceManager.GetString("NoRelatedChanges_Title", resourceCulture);
            }
        }
        
        internal static string NoWorkitems {
            get {
                return ResourceManager.GetString("NoWorkitems", resourceCulture);
            }
        }
        
        internal static string OnlyInGroup {
            get {
                return ResourceManager.GetString("OnlyInGroup", resourceCulture);
            }
        }
        
        internal static string OpenChangeSets {
            get {
                return ResourceManager.GetString("OpenChangeSets", resourceCulture);
            }
        }
        
        internal static string OpenInChangesetExplorer_Menu {
            get {
                return ResourceManager.GetString("OpenInChangesetExplorer_Menu", resourceCulture);
            }
        }

        internal static string OpenInCompareEditorMenu {
            get {
                return ResourceManager.GetString("OpenInCompareEditorMenu", resourceCulture);
            }
        }
        
        internal static string OpeningCompareEditor {
            get {
                return ResourceManager.GetString("OpeningCompareEditor", resourceCulture);
            }
        }

        internal static string OpenLocalFile {
            get {
                return ResourceManager.GetString("OpenLocalFile", resourceCulture);
            }
        }
        
        internal static string OpenRelatedChangeSets_Menu {
            get {
                return ResourceManager.GetString("OpenRelatedChangeSets_Menu", resourceCulture);
            }
        }
        
        internal static string OpenRemoteFile {
            get {
                return ResourceManager.GetString("OpenRemoteFile", resourceCulture);
            }
        }
        
        internal static string OperationCanceled {
            get {
                return ResourceManager.GetString("OperationCanceled", resourceCulture);
            }
        }

        internal static string PathsNotResolved {
            get {
                return ResourceManager.GetString("PathsNotResolved", resourceCulture);
            }
        }
        
        internal static string Pending {
            get {
                return ResourceManager.GetString("Pending", resourceCulture);
            }
        }
        
        internal static string PendingWithPercentageLeft {
            get {
                return ResourceManager.GetString("PendingWithPercentageLeft", resourceCulture);
            }
        }
        
        internal static string ProblemComputingChangeSets {
            get {
                return ResourceManager.GetString("ProblemComputingChangeSets", resourceCulture);
            }
        }        
        
        internal static string ProblemDisplayingChangeSets {
            get {
                return ResourceManager.GetString("ProblemDisplayingChangeSets", resourceCulture);
            }
        }
        
        internal static string ProblemDisplayingStructuralChanges {
            get {
                return ResourceManager.GetString("ProblemDisplayingStructuralChanges", resourceCulture);
            }
        }
        
        internal static string ProblemFetchingChildren {
            get {
                return ResourceManager.GetString("ProblemFetchingChildren", resourceCulture);
            }
        }
        
        internal static string ProblemRefreshChangeSets {
            get {
                return ResourceManager.GetString("ProblemRefreshChangeSets", resourceCulture);
            }
        }
        
        internal static string ProblemSettingUpCE {
            get {
                return ResourceManager.GetString("ProblemSettingUpCE", resourceCulture);
            }
        }
        
        internal static string Refresh {
            get {
                return ResourceManager.GetString("Refresh", resourceCulture);
            }
        }
        
        internal static string RefreshView {
            get {
                return ResourceManager.GetString("RefreshView", resourceCulture);
            }
        }
        
        internal static string RemoveWorkItem {
            get {
                return ResourceManager.GetString("RemoveWorkItem", resourceCulture);
            }
        }
        
        internal static string RemoveWorkItems {
            get {
                return ResourceManager.GetString("RemoveWorkItems", resourceCulture);
            }
        }
        
        internal static string SaveChangeLog {
            get {
                return ResourceManager.GetString("SaveChangeLog", resourceCulture);
            }
        }
        
        internal static string SelectBaselineToCompare {
            get {
                return ResourceManager.GetString("SelectBaselineToCompare", resourceCulture);
            }
        }
        
        internal static string SelectSnapshotForCompare {
            get {
                return ResourceManager.GetString("SelectSnapshotForCompare", resourceCulture);
            }
        }
        
        internal static string SelectWorkitems {
            get {
                return ResourceManager.GetString("SelectWorkitems", resourceCulture);
            }
        }

        internal static string SettingUpCEforCompare {
            get {
                return ResourceManager.GetString("SettingUpCEforCompare", resourceCulture);
            }
        }
        
        internal static string SettingUpCEforOpen {
            get {
                return ResourceManager.GetString("SettingUpCEforOpen", resourceCulture);
            }
        }
        
        internal static string ShowChangeset {
            get {
                return ResourceManager.GetString("ShowChangeset", resourceCulture);
            }
        }
        
        internal static string ShowChangeSetChanges {
            get {
                return ResourceManager.GetString("ShowChangeSetChanges", resourceCulture);
            }
        }
        
        internal static string ShowStructuralChanges {
            get {
                return ResourceManager.GetString("ShowStructuralChanges", resourceCulture);
            }
        }
        
        internal static string SnapshotListDialogDisplayName {
            get {
                return ResourceManager.GetString("SnapshotListDialogDisplayName", resourceCulture);
            }
        }
        
        internal static string Toolbar_ExpandAll_Tooltip {
            get {
                return ResourceManager.GetString("Toolbar_ExpandAll_Tooltip", resourceCulture);
            }
        }
        
        internal static string ToolWindowTitle {
            get {
                return ResourceManager.GetString("ToolWindowTitle", resourceCulture);
            }
        }
        
        internal static string Unresolved {
            get {
                return ResourceManager.GetString("Unresolved", resourceCulture);
            }
        }
        
        internal static string UnresolvedPath {
            get {
                return ResourceManager.GetString("UnresolvedPath", resourceCulture);
            }
        }
        
        internal static string WorkItemsChangeSet_Menu {
            get {
                return ResourceManager.GetString("WorkItemsChangeSet_Menu", resourceCulture);
            }
        }
        
        internal static string WorkspaceOrStream {
            get {
                return ResourceManager.GetString("WorkspaceOrStream", resourceCulture);
            }
        }
    }
}
