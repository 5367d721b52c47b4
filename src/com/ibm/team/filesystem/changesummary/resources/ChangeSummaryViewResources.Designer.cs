#pragma warning disable 1591

namespace com.ibm.team.filesystem.changesummary.resources {
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    internal class ChangeSummaryViewResources {
        
        private static System.Resources.ResourceManager resourceMan;
        
        private static System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ChangeSummaryViewResources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("com.ibm.team.filesystem.changesummary.resources.ChangeSummaryViewResources", typeof(ChangeSummaryViewResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string Annotation_Disjoint_Changesets {
            get {
                return ResourceManager.GetString("Annotation_Disjoint_Changesets", resourceCulture);
            }
        }

        internal static string Annotation_Moved_Changesets {
            get {
                return ResourceManager.GetString("Annotation_Moved_Changesets", resourceCulture);
            }
        }

        internal static string Caption {
            get {
                return ResourceManager.GetString("Caption", resourceCulture);
            }
        }

        internal static string ChangeSetsNoAffectedItems {
            get {
                return ResourceManager.GetString("ChangeSetsNoAffectedItems", resourceCulture);
            }
        }

        internal static string ChangeSummaryContentControl_BaselineIdAndName {
            get {
                return ResourceManager.GetString("ChangeSummaryContentControl_BaselineIdAndName", resourceCulture);
            }
        }

        internal static string ChangeSummaryView_PagingMessage {
            get {
                return ResourceManager.GetString("ChangeSummaryView_PagingMessage", resourceCulture);
            }
        }

        internal static string ChangeSummaryView_PagingMessage_Part2_1 {
            get {
                return ResourceManager.GetString("ChangeSummaryView_PagingMessage_Part2_1", resourceCulture);
            }
        }

        internal static string ChangeSummaryView_PagingMessage_Part2_2 {
            get {
                return ResourceManager.GetString("ChangeSummaryView_PagingMessage_Part2_2", resourceCulture);
            }
        }

        internal static string ChangingAccessControl {
            get {
                return ResourceManager.GetString("ChangingAccessControl", resourceCulture);
            }
        }

        internal static string ClickHere_Text {
            get {
                return ResourceManager.GetString("ClickHere_Text", resourceCulture);
            }
        }

        internal static string CompareWithEachOther_Failed {
            get {
                return ResourceManager.GetString("CompareWithEachOther_Failed", resourceCulture);
            }
        }

        internal static string CompareWithEachOther_Title {
            get {
                return ResourceManager.GetString("CompareWithEachOther_Title", resourceCulture);
            }
        }

        internal static string ComputingChangeSummary {
            get {
                return ResourceManager.GetString("ComputingChangeSummary", resourceCulture);
            }
        }

        internal static string DefaultMessageText {
            get {
                return ResourceManager.GetString("DefaultMessageText", resourceCulture);
            }
        }

        internal static string DoNotAskAgain {
            get {
                return ResourceManager.GetString("DoNotAskAgain", resourceCulture);
            }
        }

        internal static string ErrorFetchingCompareId {
            get {
                return ResourceManager.GetString("ErrorFetchingCompareId", resourceCulture);
            }
        }

        internal static string ErrorFetchingConsolidatedChangesPathReport {
            get {
                return ResourceManager.GetString("ErrorFetchingConsolidatedChangesPathReport", resourceCulture);
            }
        }

        internal static string ErrorFetchingConsolidatedChangesReport {
            get {
                return ResourceManager.GetString("ErrorFetchingConsolidatedChangesReport", resourceCulture);
            }
        }

        internal static string ErrorParsingConsolidatedChangesReport {
            get {
                return ResourceManager.GetString("ErrorParsingConsolidatedChangesReport", resourceCulture);
            }
        }

        internal static string ErrorResolvingParentPathInformation {
            get {
                return ResourceManager.GetString("ErrorResolvingParentPathInformation", resourceCulture);
            }
        }

        internal static string ExpandChildren {
            get {
                return ResourceManager.GetString("ExpandChildren", resourceCulture);
            }
        }

        internal static string FetchingChangeLog {
            get {
                return ResourceManager.GetString("FetchingChangeLog", resourceCulture);
            }
        }

        internal static string FetchingChangeSetDetails {
            get {
                return ResourceManager.GetString("FetchingChangeSetDetails", resourceCulture);
            }
        }

        internal static string FetchingChangeSets {
            get {
                return ResourceManager.GetString("FetchingChangeSets", resourceCulture);
            }
        }

        internal static string FetchingCompareId {
            get {
                return ResourceManager.GetString("FetchingCompareId", resourceCulture);
            }
        }

        internal static string FetchingContributorInformation {
            get {
                return ResourceManager.GetString("FetchingContributorInformation", resourceCulture);
            }
        }

        internal static string GettingConsolidatedChangesInformation {
            get {
                return ResourceManager.GetString("GettingConsolidatedChangesInformation", resourceCulture);
            }
        }

        internal static string GettingConsolidatedChangesPathInformation {
            get {
                return ResourceManager.GetString("GettingConsolidatedChangesPathInformation", resourceCulture);
            }
        }

        internal static string InaccessibleChange {
            get {
                return ResourceManager.GetString("InaccessibleChange", resourceCulture);
            }
        }

        internal static string InaccessibleChange_Plural {
            get {
                return ResourceManager.GetString("InaccessibleChange_Plural", resourceCulture);
            }
        }

        internal static string InaccessibleComponentsToasterMessage_Multiple {
            get {
                return ResourceManager.GetString("InaccessibleComponentsToasterMessage_Multiple", resourceCulture);
            }
        }

        internal static string InaccessibleComponentsToasterMessage_Single {
            get {
                return ResourceManager.GetString("InaccessibleComponentsToasterMessage_Single", resourceCulture);
            }
        }

        internal static string InaccessibleFilesToasterMessage_Multiple {
            get {
                return ResourceManager.GetString("InaccessibleFilesToasterMessage_Multiple", resourceCulture);
            }
        }

        internal static string InaccessibleFilesToasterMessage_Single {
            get {
                return ResourceManager.GetString("InaccessibleFilesToasterMessage_Single", resourceCulture);
            }
        }

        internal static string IncompleteAggregateDialog {
            get {
                return ResourceManager.GetString("IncompleteAggregateDialog", resourceCulture);
            }
        }

        internal static string IncompleteAggregateDialog_MessageId {
            get {
                return ResourceManager.GetString("IncompleteAggregateDialog_MessageId", resourceCulture);
            }
        }

        internal static string IncompleteAggregateDialog_Title {
            get {
                return ResourceManager.GetString("IncompleteAggregateDialog_Title", resourceCulture);
            }
        }

        internal static string IncompleteAggregateDialog_UserAction {
            get {
                return ResourceManager.GetString("IncompleteAggregateDialog_UserAction", resourceCulture);
            }
        }

        internal static string IncompleteAggregateDialog_UserExplanation {
            get {
                return ResourceManager.GetString("IncompleteAggregateDialog_UserExplanation", resourceCulture);
            }
        }

        internal static string OpenInChangeSummaryView_Menu {
            get {
                return ResourceManager.GetString("OpenInChangeSummaryView_Menu", resourceCulture);
            }
        }

        internal static string OpenInCompareEditor_Failed {
            get {
                return ResourceManager.GetString("OpenInCompareEditor_Failed", resourceCulture);
            }
        }

        internal static string OpenInCompareEditor_Title {
            get {
                return ResourceManager.GetString("OpenInCompareEditor_Title", resourceCulture);
            }
        }

        internal static string OperationInProgressMessage {
            get {
                return ResourceManager.GetString("OperationInProgressMessage", resourceCulture);
            }
        }

        internal static string ParsingConsolidatedChangesInformation {
            get {
                return ResourceManager.GetString("ParsingConsolidatedChangesInformation", resourceCulture);
            }
        }

        internal static string PendingProgressMessage {
            get {
                return ResourceManager.GetString("PendingProgressMessage", resourceCulture);
            }
        }

        internal static string ResolvingParentPathInformation {
            get {
                return ResourceManager.GetString("ResolvingParentPathInformation", resourceCulture);
            }
        }

        internal static string ShowChangeSummary {
            get {
                return ResourceManager.GetString("ShowChangeSummary", resourceCulture);
            }
        }

        internal static string Toolbar_ChangeWorkspace_Tooltip {
            get {
                return ResourceManager.GetString("Toolbar_ChangeWorkspace_Tooltip", resourceCulture);
            }
        }

        internal static string Toolbar_CollapseAll_Tooltip {
            get {
                return ResourceManager.GetString("Toolbar_CollapseAll_Tooltip", resourceCulture);
            }
        }

        internal static string Toolbar_ExpandAll_Tooltip {
            get {
                return ResourceManager.GetString("Toolbar_ExpandAll_Tooltip", resourceCulture);
            }
        }

        internal static string Toolbar_Refresh_Tooltip {
            get {
                return ResourceManager.GetString("Toolbar_Refresh_Tooltip", resourceCulture);
            }
        }

        internal static string TooManyChangesets_Message {
            get {
                return ResourceManager.GetString("TooManyChangesets_Message", resourceCulture);
            }
        }

        internal static string TooManyChangeSets_Title {
            get {
                return ResourceManager.GetString("TooManyChangeSets_Title", resourceCulture);
            }
        }

        internal static string Unknown_Literal {
            get {
                return ResourceManager.GetString("Unknown_Literal", resourceCulture);
            }
        }

        internal static string UnresolvedEntry {
            get {
                return ResourceManager.GetString("UnresolvedEntry", resourceCulture);
            }
        }

        internal static string UnresolvedPaths_DifferentLocationMessage {
            get {
                return ResourceManager.GetString("UnresolvedPaths_DifferentLocationMessage", resourceCulture);
            }
        }

        internal static string UnresolvedPaths_Message {
            get {
                return ResourceManager.GetString("UnresolvedPaths_Message", resourceCulture);
            }
        }

        internal static string ViewStatus_ShowingChangeSet {
            get {
                return ResourceManager.GetString("ViewStatus_ShowingChangeSet", resourceCulture);
            }
        }

        internal static string ViewStatus_ShowingChangeSets {
            get {
                return ResourceManager.GetString("ViewStatus_ShowingChangeSets", resourceCulture);
            }
        }

        internal static string ViewStatus_ShowingChangeSetsWithContext {
            get {
                return ResourceManager.GetString("ViewStatus_ShowingChangeSetsWithContext", resourceCulture);
            }
        }

        internal static string ViewStatus_ShowingChangeSetWithContext {
            get {
                return ResourceManager.GetString("ViewStatus_ShowingChangeSetWithContext", resourceCulture);
            }
        }
    }
}
#pragma warning restore 1591
