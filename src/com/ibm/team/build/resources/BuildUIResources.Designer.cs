namespace com.ibm.team.build.resources {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class BuildUIResources {
        
        private static System.Resources.ResourceManager resourceMan;
        
        private static System.Globalization.CultureInfo resourceCulture;
        
        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal BuildUIResources() {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    System.Resources.ResourceManager temp = new System.Resources.ResourceManager("com.ibm.team.build.resources.BuildUIResources", typeof(BuildUIResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string AbandonBuild {
            get {
                return ResourceManager.GetString("AbandonBuild", resourceCulture);
            }
        }
        
        internal static string AbandonBuild_Menu {
            get {
                return ResourceManager.GetString("AbandonBuild_Menu", resourceCulture);
            }
        }
        
        internal static string AbandonBuildMsg {
            get {
                return ResourceManager.GetString("AbandonBuildMsg", resourceCulture);
            }
        }
        
        internal static string AbandonBuildMsg1 {
            get {
                return ResourceManager.GetString("AbandonBuildMsg1", resourceCulture);
            }
        }
        
        internal static string AbandonBuildMsg2 {
            get {
                return ResourceManager.GetString("AbandonBuildMsg2", resourceCulture);
            }
        }
        
        internal static string ActivitiesTab {
            get {
                return ResourceManager.GetString("ActivitiesTab", resourceCulture);
            }
        }
        
        internal static string ActivityNeverCompleted {
            get {
                return ResourceManager.GetString("ActivityNeverCompleted", resourceCulture);
            }
        }
        
        internal static string AddBuildContributions {
            get {
                return ResourceManager.GetString("AddBuildContributions", resourceCulture);
            }
        }
        
        internal static string ArtifactsTab {
            get {
                return ResourceManager.GetString("ArtifactsTab", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Work items reported against the build.
        /// </summary>
        internal static string AssociatedWorkItemsHeader {
            get {
                return ResourceManager.GetString("AssociatedWorkItemsHeader", resourceCulture);
            }
        }
        
        internal static string AssociateWorkItem {
            get {
                return ResourceManager.GetString("AssociateWorkItem", resourceCulture);
            }
        }
        
        internal static string BUILD_ALREADY_IN_PROGRESS {
            get {
                return ResourceManager.GetString("BUILD_ALREADY_IN_PROGRESS", resourceCulture);
            }
        }
        
        internal static string BuildAbandoned {
            get {
                return ResourceManager.GetString("BuildAbandoned", resourceCulture);
            }
        }
        
        internal static string BuildActivities {
            get {
                return ResourceManager.GetString("BuildActivities", resourceCulture);
            }
        }
        
        internal static string BuildActivitiesNCompleted {
            get {
                return ResourceManager.GetString("BuildActivitiesNCompleted", resourceCulture);
            }
        }
        
        internal static string BuildActivityPrefix {
            get {
                return ResourceManager.GetString("BuildActivityPrefix", resourceCulture);
            }
        }
        
        internal static string BuildCanceled {
            get {
                return ResourceManager.GetString("BuildCanceled", resourceCulture);
            }
        }
        
        internal static string BuildCompleted {
            get {
                return ResourceManager.GetString("BuildCompleted", resourceCulture);
            }
        }
        
        internal static string BuildDefinitions {
            get {
                return ResourceManager.GetString("BuildDefinitions", resourceCulture);
            }
        }
        
        internal static string BuildEditorInitializingMessage {
            get {
                return ResourceManager.GetString("BuildEditorInitializingMessage", resourceCulture);
            }
        }
        
        internal static string BuildEngineBusy {
            get {
                return ResourceManager.GetString("BuildEngineBusy", resourceCulture);
            }
        }
        
        internal static string BuildEngineIdle {
            get {
                return ResourceManager.GetString("BuildEngineIdle", resourceCulture);
            }
        }
        
        internal static string BuildEngineInActive {
            get {
                return ResourceManager.GetString("BuildEngineInActive", resourceCulture);
            }
        }
        
        internal static string BuildEngineLabel {
            get {
                return ResourceManager.GetString("BuildEngineLabel", resourceCulture);
            }
        }
        
        internal static string BuildEngines {
            get {
                return ResourceManager.GetString("BuildEngines", resourceCulture);
            }
        }
        
        internal static string BuildEngineWarning {
            get {
                return ResourceManager.GetString("BuildEngineWarning", resourceCulture);
            }
        }
        
        internal static string BuildEngineWarningMsg {
            get {
                return ResourceManager.GetString("BuildEngineWarningMsg", resourceCulture);
            }
        }
        
        internal static string BuildFeedConfigurer_BUILD_DEFINITION_EVENTS_DESCRIPTION {
            get {
                return ResourceManager.GetString("BuildFeedConfigurer_BUILD_DEFINITION_EVENTS_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string BuildFeedConfigurer_BUILD_DEFINITION_EVENTS_TITLE {
            get {
                return ResourceManager.GetString("BuildFeedConfigurer_BUILD_DEFINITION_EVENTS_TITLE", resourceCulture);
            }
        }
        
        internal static string BuildFeedConfigurer_FEED_DESCRIPTION {
            get {
                return ResourceManager.GetString("BuildFeedConfigurer_FEED_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string BuildFeedConfigurer_FEED_TITLE {
            get {
                return ResourceManager.GetString("BuildFeedConfigurer_FEED_TITLE", resourceCulture);
            }
        }
        
        internal static string BuildFilterName {
            get {
                return ResourceManager.GetString("BuildFilterName", resourceCulture);
            }
        }
        
        internal static string BuildFolder {
            get {
                return ResourceManager.GetString("BuildFolder", resourceCulture);
            }
        }
        
        internal static string BuildInProgress {
            get {
                return ResourceManager.GetString("BuildInProgress", resourceCulture);
            }
        }
        
        internal static string BuildLabel {
            get {
                return ResourceManager.GetString("BuildLabel", resourceCulture);
            }
        }
        
        internal static string BuildNotification_ABANDONED {
            get {
                return ResourceManager.GetString("BuildNotification_ABANDONED", resourceCulture);
            }
        }
        
        internal static string BuildNotification_COMPLETE {
            get {
                return ResourceManager.GetString("BuildNotification_COMPLETE", resourceCulture);
            }
        }
        
        internal static string BuildNotification_COMPLETE_ERRORS {
            get {
                return ResourceManager.GetString("BuildNotification_COMPLETE_ERRORS", resourceCulture);
            }
        }
        
        internal static string BuildNotification_COMPLETE_SUCCESS {
            get {
                return ResourceManager.GetString("BuildNotification_COMPLETE_SUCCESS", resourceCulture);
            }
        }
        
        internal static string BuildNotification_COMPLETE_WARNINGS {
            get {
                return ResourceManager.GetString("BuildNotification_COMPLETE_WARNINGS", resourceCulture);
            }
        }
        
        internal static string BuildNotification_DEFINITION_LABEL {
            get {
                return ResourceManager.GetString("BuildNotification_DEFINITION_LABEL", resourceCulture);
            }
        }
        
        internal static string BuildNotification_NO_BUILD_DEFINITION {
            get {
                return ResourceManager.GetString("BuildNotification_NO_BUILD_DEFINITION", resourceCulture);
            }
        }
        
        internal static string BuildPending {
            get {
                return ResourceManager.GetString("BuildPending", resourceCulture);
            }
        }
        
        internal static string BuildQueue {
            get {
                return ResourceManager.GetString("BuildQueue", resourceCulture);
            }
        }
        
        internal static string BuildQueuePrefix {
            get {
                return ResourceManager.GetString("BuildQueuePrefix", resourceCulture);
            }
        }
        
        internal static string BuildResultCanceled {
            get {
                return ResourceManager.GetString("BuildResultCanceled", resourceCulture);
            }
        }
        
        internal static string BuildResultCompleted {
            get {
                return ResourceManager.GetString("BuildResultCompleted", resourceCulture);
            }
        }
        
        internal static string BuildResultEditor {
            get {
                return ResourceManager.GetString("BuildResultEditor", resourceCulture);
            }
        }
        
        internal static string BuildResultEditorDownload {
            get {
                return ResourceManager.GetString("BuildResultEditorDownload", resourceCulture);
            }
        }
        
        internal static string BuildResultEditorDownloads {
            get {
                return ResourceManager.GetString("BuildResultEditorDownloads", resourceCulture);
            }
        }
        
        internal static string BuildResultEditorLink {
            get {
                return ResourceManager.GetString("BuildResultEditorLink", resourceCulture);
            }
        }
        
        internal static string BuildResultEditorLinks {
            get {
                return ResourceManager.GetString("BuildResultEditorLinks", resourceCulture);
            }
        }
        
        internal static string BuildResultEditorLog {
            get {
                return ResourceManager.GetString("BuildResultEditorLog", resourceCulture);
            }
        }
        
        internal static string BuildResultEditorLogs {
            get {
                return ResourceManager.GetString("BuildResultEditorLogs", resourceCulture);
            }
        }
        
        internal static string BuildResultError {
            get {
                return ResourceManager.GetString("BuildResultError", resourceCulture);
            }
        }
        
        internal static string BuildResultInComplete {
            get {
                return ResourceManager.GetString("BuildResultInComplete", resourceCulture);
            }
        }
        
        internal static string BuildResultInProgress {
            get {
                return ResourceManager.GetString("BuildResultInProgress", resourceCulture);
            }
        }
        
        internal static string BuildResultNotStarted {
            get {
                return ResourceManager.GetString("BuildResultNotStarted", resourceCulture);
            }
        }
        
        internal static string BuildResultOK {
            get {
                return ResourceManager.GetString("BuildResultOK", resourceCulture);
            }
        }
        
        internal static string BuildResultsForTagPrefix {
            get {
                return ResourceManager.GetString("BuildResultsForTagPrefix", resourceCulture);
            }
        }
        
        internal static string BuildResultsPrefix {
            get {
                return ResourceManager.GetString("BuildResultsPrefix", resourceCulture);
            }
        }
        
        internal static string BuildResultWarning {
            get {
                return ResourceManager.GetString("BuildResultWarning", resourceCulture);
            }
        }
        
        internal static string BuildState {
            get {
                return ResourceManager.GetString("BuildState", resourceCulture);
            }
        }
        
        internal static string BuildStatus {
            get {
                return ResourceManager.GetString("BuildStatus", resourceCulture);
            }
        }
        
        internal static string BuildUpdatesAvailable {
            get {
                return ResourceManager.GetString("BuildUpdatesAvailable", resourceCulture);
            }
        }
        
        internal static string CancelBuild {
            get {
                return ResourceManager.GetString("CancelBuild", resourceCulture);
            }
        }
        
        internal static string CancelBuild_Menu {
            get {
                return ResourceManager.GetString("CancelBuild_Menu", resourceCulture);
            }
        }
        
        internal static string CancelBuildConfirm {
            get {
                return ResourceManager.GetString("CancelBuildConfirm", resourceCulture);
            }
        }
        
        internal static string CancelBuildMsg {
            get {
                return ResourceManager.GetString("CancelBuildMsg", resourceCulture);
            }
        }
        
        internal static string CancelRetrievingBuilds {
            get {
                return ResourceManager.GetString("CancelRetrievingBuilds", resourceCulture);
            }
        }
        
        internal static string CannotCompareBuildsNoWorkspace {
            get {
                return ResourceManager.GetString("CannotCompareBuildsNoWorkspace", resourceCulture);
            }
        }
        
        internal static string CannotCreateNewStreamFromBuild {
            get {
                return ResourceManager.GetString("CannotCreateNewStreamFromBuild", resourceCulture);
            }
        }
        
        internal static string CannotCreateNewWorkspaceFromBuild {
            get {
                return ResourceManager.GetString("CannotCreateNewWorkspaceFromBuild", resourceCulture);
            }
        }
        
        internal static string CanNotCreateWindow {
            get {
                return ResourceManager.GetString("CanNotCreateWindow", resourceCulture);
            }
        }
        
        internal static string CompareBuilds {
            get {
                return ResourceManager.GetString("CompareBuilds", resourceCulture);
            }
        }
        
        internal static string CompareBuilds_Menu {
            get {
                return ResourceManager.GetString("CompareBuilds_Menu", resourceCulture);
            }
        }
        
        internal static string CompareWithLatestInStream {
            get {
                return ResourceManager.GetString("CompareWithLatestInStream", resourceCulture);
            }
        }
        
        internal static string CompareWithLatestInStream_Menu {
            get {
                return ResourceManager.GetString("CompareWithLatestInStream_Menu", resourceCulture);
            }
        }
        
        internal static string CompareWithSnapshot {
            get {
                return ResourceManager.GetString("CompareWithSnapshot", resourceCulture);
            }
        }
        
        internal static string CompareWithSnapshot_Menu {
            get {
                return ResourceManager.GetString("CompareWithSnapshot_Menu", resourceCulture);
            }
        }
        
        internal static string CompareWithWorkspaceOrStream {
            get {
                return ResourceManager.GetString("CompareWithWorkspaceOrStream", resourceCulture);
            }
        }
        
        internal static string CompareWithWorkspaceOrStream_Menu {
            get {
                return ResourceManager.GetString("CompareWithWorkspaceOrStream_Menu", resourceCulture);
            }
        }
        
        internal static string CompileFetch {
            get {
                return ResourceManager.GetString("CompileFetch", resourceCulture);
            }
        }
        
        internal static string CompileTab {
            get {
                return ResourceManager.GetString("CompileTab", resourceCulture);
            }
        }
        
        internal static string CompileWorkItemSummary {
            get {
                return ResourceManager.GetString("CompileWorkItemSummary", resourceCulture);
            }
        }
        
        internal static string CompletionTimeLabel {
            get {
                return ResourceManager.GetString("CompletionTimeLabel", resourceCulture);
            }
        }
        
        internal static string ConfirmActionTitle {
            get {
                return ResourceManager.GetString("ConfirmActionTitle", resourceCulture);
            }
        }
        
        internal static string ConfirmDelete {
            get {
                return ResourceManager.GetString("ConfirmDelete", resourceCulture);
            }
        }
        
        internal static string Copy {
            get {
                return ResourceManager.GetString("Copy", resourceCulture);
            }
        }
        
        internal static string Copy_Menu {
            get {
                return ResourceManager.GetString("Copy_Menu", resourceCulture);
            }
        }
        
        internal static string CopyURL_Menu {
            get {
                return ResourceManager.GetString("CopyURL_Menu", resourceCulture);
            }
        }
        
        internal static string CreateNewWorkItem {
            get {
                return ResourceManager.GetString("CreateNewWorkItem", resourceCulture);
            }
        }
        
        internal static string DeleteBuildResultTitle {
            get {
                return ResourceManager.GetString("DeleteBuildResultTitle", resourceCulture);
            }
        }
        
        internal static string DeleteResult_Menu {
            get {
                return ResourceManager.GetString("DeleteResult_Menu", resourceCulture);
            }
        }
        
        internal static string DeletingBuildResultMsg {
            get {
                return ResourceManager.GetString("DeletingBuildResultMsg", resourceCulture);
            }
        }
        
        internal static string Download {
            get {
                return ResourceManager.GetString("Download", resourceCulture);
            }
        }
        
        internal static string DownloadContentProgress {
            get {
                return ResourceManager.GetString("DownloadContentProgress", resourceCulture);
            }
        }
        
        internal static string DownloadedBytesProgress {
            get {
                return ResourceManager.GetString("DownloadedBytesProgress", resourceCulture);
            }
        }
        
        internal static string DownloadFileError {
            get {
                return ResourceManager.GetString("DownloadFileError", resourceCulture);
            }
        }
        
        internal static string DownloadFileProgress {
            get {
                return ResourceManager.GetString("DownloadFileProgress", resourceCulture);
            }
        }
        
        internal static string DownloadFileTitle {
            get {
                return ResourceManager.GetString("DownloadFileTitle", resourceCulture);
            }
        }
        
        internal static string DownloadsFetch {
            get {
                return ResourceManager.GetString("DownloadsFetch", resourceCulture);
            }
        }
        
        internal static string DurationLabel {
            get {
                return ResourceManager.GetString("DurationLabel", resourceCulture);
            }
        }
        
        internal static string ENGINES_NOT_PROCESSING {
            get {
                return ResourceManager.GetString("ENGINES_NOT_PROCESSING", resourceCulture);
            }
        }
        
        internal static string ErrorAbandonBuild {
            get {
                return ResourceManager.GetString("ErrorAbandonBuild", resourceCulture);
            }
        }
        
        internal static string ErrorCancelBuild {
            get {
                return ResourceManager.GetString("ErrorCancelBuild", resourceCulture);
            }
        }
        
        internal static string ErrorCompareBuilds {
            get {
                return ResourceManager.GetString("ErrorCompareBuilds", resourceCulture);
            }
        }
        
        internal static string ErrorCreatingStream {
            get {
                return ResourceManager.GetString("ErrorCreatingStream", resourceCulture);
            }
        }
        
        internal static string ErrorCreatingWorkspace {
            get {
                return ResourceManager.GetString("ErrorCreatingWorkspace", resourceCulture);
            }
        }
        
        internal static string ErrorDeletingBuildResult {
            get {
                return ResourceManager.GetString("ErrorDeletingBuildResult", resourceCulture);
            }
        }
        
        internal static string ErrorFetchingBuildData {
            get {
                return ResourceManager.GetString("ErrorFetchingBuildData", resourceCulture);
            }
        }
        
        internal static string ErrorFetchingProjectAreaDetails {
            get {
                return ResourceManager.GetString("ErrorFetchingProjectAreaDetails", resourceCulture);
            }
        }
        
        internal static string ErrorMovingBuildArtifact {
            get {
                return ResourceManager.GetString("ErrorMovingBuildArtifact", resourceCulture);
            }
        }
        
        internal static string ErrorOpeningSnapshot {
            get {
                return ResourceManager.GetString("ErrorOpeningSnapshot", resourceCulture);
            }
        }
        
        internal static string ErrorOpeningWorkspace {
            get {
                return ResourceManager.GetString("ErrorOpeningWorkspace", resourceCulture);
            }
        }
        
        internal static string ErrorRequestingBuild {
            get {
                return ResourceManager.GetString("ErrorRequestingBuild", resourceCulture);
            }
        }
        
        internal static string Errors {
            get {
                return ResourceManager.GetString("Errors", resourceCulture);
            }
        }
        
        internal static string ErrorShowingBuildChanges {
            get {
                return ResourceManager.GetString("ErrorShowingBuildChanges", resourceCulture);
            }
        }
        
        internal static string ErrorTaggingBuildResult {
            get {
                return ResourceManager.GetString("ErrorTaggingBuildResult", resourceCulture);
            }
        }
        
        internal static string EstimatedCompletionLabel {
            get {
                return ResourceManager.GetString("EstimatedCompletionLabel", resourceCulture);
            }
        }
        
        internal static string ExternalLinksFetch {
            get {
                return ResourceManager.GetString("ExternalLinksFetch", resourceCulture);
            }
        }
        
        internal static string ExternalLinksTab {
            get {
                return ResourceManager.GetString("ExternalLinksTab", resourceCulture);
            }
        }
        
        internal static string Failures {
            get {
                return ResourceManager.GetString("Failures", resourceCulture);
            }
        }
        
        internal static string FetchingActivities {
            get {
                return ResourceManager.GetString("FetchingActivities", resourceCulture);
            }
        }
        
        internal static string FetchingArtifacts {
            get {
                return ResourceManager.GetString("FetchingArtifacts", resourceCulture);
            }
        }
        
        internal static string FetchingBuildData {
            get {
                return ResourceManager.GetString("FetchingBuildData", resourceCulture);
            }
        }
        
        internal static string FetchingBuildDef {
            get {
                return ResourceManager.GetString("FetchingBuildDef", resourceCulture);
            }
        }
        
        internal static string FetchingBuildResults {
            get {
                return ResourceManager.GetString("FetchingBuildResults", resourceCulture);
            }
        }
        
        internal static string FetchingBuildResultsTitle {
            get {
                return ResourceManager.GetString("FetchingBuildResultsTitle", resourceCulture);
            }
        }
        
        internal static string FetchingCompilation {
            get {
                return ResourceManager.GetString("FetchingCompilation", resourceCulture);
            }
        }
        
        internal static string FetchingLinks {
            get {
                return ResourceManager.GetString("FetchingLinks", resourceCulture);
            }
        }
        
        internal static string FetchingLogs {
            get {
                return ResourceManager.GetString("FetchingLogs", resourceCulture);
            }
        }
        
        internal static string FetchingProjectAreaDetails {
            get {
                return ResourceManager.GetString("FetchingProjectAreaDetails", resourceCulture);
            }
        }
        
        internal static string FetchingProperties {
            get {
                return ResourceManager.GetString("FetchingProperties", resourceCulture);
            }
        }
        
        internal static string FetchingTests {
            get {
                return ResourceManager.GetString("FetchingTests", resourceCulture);
            }
        }
        
        internal static string FetchingWorkItems {
            get {
                return ResourceManager.GetString("FetchingWorkItems", resourceCulture);
            }
        }
        
        internal static string FileName {
            get {
                return ResourceManager.GetString("FileName", resourceCulture);
            }
        }
        
        internal static string FileNameForSave {
            get {
                return ResourceManager.GetString("FileNameForSave", resourceCulture);
            }
        }
        
        internal static string FileSaveWarning {
            get {
                return ResourceManager.GetString("FileSaveWarning", resourceCulture);
            }
        }
        
        internal static string FileSaveWarningTitle {
            get {
                return ResourceManager.GetString("FileSaveWarningTitle", resourceCulture);
            }
        }
        
        internal static string LabelLabel {
            get {
                return ResourceManager.GetString("LabelLabel", resourceCulture);
            }
        }
        
        internal static string LogsFetch {
            get {
                return ResourceManager.GetString("LogsFetch", resourceCulture);
            }
        }
        
        internal static string LogsTab {
            get {
                return ResourceManager.GetString("LogsTab", resourceCulture);
            }
        }
        
        internal static string Message_X_Errors_Y_Warnings {
            get {
                return ResourceManager.GetString("Message_X_Errors_Y_Warnings", resourceCulture);
            }
        }
        
        internal static string MoveBuildArtifact {
            get {
                return ResourceManager.GetString("MoveBuildArtifact", resourceCulture);
            }
        }
        
        internal static string MoveBuildArtifactProgress {
            get {
                return ResourceManager.GetString("MoveBuildArtifactProgress", resourceCulture);
            }
        }
        
        internal static string MoveBuildDefinition {
            get {
                return ResourceManager.GetString("MoveBuildDefinition", resourceCulture);
            }
        }
        
        internal static string MoveBuildFolder {
            get {
                return ResourceManager.GetString("MoveBuildFolder", resourceCulture);
            }
        }
        
        internal static string MoveMenu {
            get {
                return ResourceManager.GetString("MoveMenu", resourceCulture);
            }
        }
        
        internal static string NewStreamFromBuild {
            get {
                return ResourceManager.GetString("NewStreamFromBuild", resourceCulture);
            }
        }
        
        internal static string NewStreamFromBuild_Menu {
            get {
                return ResourceManager.GetString("NewStreamFromBuild_Menu", resourceCulture);
            }
        }
        
        internal static string NewWorkspaceFromBuild {
            get {
                return ResourceManager.GetString("NewWorkspaceFromBuild", resourceCulture);
            }
        }
        
        internal static string NewWorkspaceFromBuild_Menu {
            get {
                return ResourceManager.GetString("NewWorkspaceFromBuild_Menu", resourceCulture);
            }
        }
        
        internal static string NO_ENGINES_SUPPORT_REQUESTS {
            get {
                return ResourceManager.GetString("NO_ENGINES_SUPPORT_REQUESTS", resourceCulture);
            }
        }
        
        internal static string NO_SUPPORTING_ENGINES {
            get {
                return ResourceManager.GetString("NO_SUPPORTING_ENGINES", resourceCulture);
            }
        }
        
        internal static string NoBuildsFound {
            get {
                return ResourceManager.GetString("NoBuildsFound", resourceCulture);
            }
        }
        
        internal static string NoBuildsFoundForDefiniton {
            get {
                return ResourceManager.GetString("NoBuildsFoundForDefiniton", resourceCulture);
            }
        }
        
        internal static string NoComponent {
            get {
                return ResourceManager.GetString("NoComponent", resourceCulture);
            }
        }
        
        internal static string NoErrorsForTestCaseMsg {
            get {
                return ResourceManager.GetString("NoErrorsForTestCaseMsg", resourceCulture);
            }
        }
        
        internal static string NoSnapshot {
            get {
                return ResourceManager.GetString("NoSnapshot", resourceCulture);
            }
        }
        
        internal static string NoSnapshotAttached {
            get {
                return ResourceManager.GetString("NoSnapshotAttached", resourceCulture);
            }
        }
        
        internal static string NotificationBuildAbandonedEvent {
            get {
                return ResourceManager.GetString("NotificationBuildAbandonedEvent", resourceCulture);
            }
        }
        
        internal static string NotificationBuildFinishedEvent {
            get {
                return ResourceManager.GetString("NotificationBuildFinishedEvent", resourceCulture);
            }
        }
        
        internal static string NotificationBuildTrigger {
            get {
                return ResourceManager.GetString("NotificationBuildTrigger", resourceCulture);
            }
        }
        
        internal static string NotificationCategoryBuild {
            get {
                return ResourceManager.GetString("NotificationCategoryBuild", resourceCulture);
            }
        }
        
        internal static string NoWorkItems {
            get {
                return ResourceManager.GetString("NoWorkItems", resourceCulture);
            }
        }
        
        internal static string NoWorkspaceAttached {
            get {
                return ResourceManager.GetString("NoWorkspaceAttached", resourceCulture);
            }
        }
        
        internal static string Open {
            get {
                return ResourceManager.GetString("Open", resourceCulture);
            }
        }
        
        internal static string Open_Menu {
            get {
                return ResourceManager.GetString("Open_Menu", resourceCulture);
            }
        }
        
        internal static string Open_With_External_Menu {
            get {
                return ResourceManager.GetString("Open_With_External_Menu", resourceCulture);
            }
        }
        
        internal static string OpenBuildResult_Menu {
            get {
                return ResourceManager.GetString("OpenBuildResult_Menu", resourceCulture);
            }
        }
        
        internal static string OpenBuildResultInBrowser_Menu {
            get {
                return ResourceManager.GetString("OpenBuildResultInBrowser_Menu", resourceCulture);
            }
        }
        
        internal static string OpenBuildSnapshot {
            get {
                return ResourceManager.GetString("OpenBuildSnapshot", resourceCulture);
            }
        }
        
        internal static string OpenBuildSnapshot_Menu {
            get {
                return ResourceManager.GetString("OpenBuildSnapshot_Menu", resourceCulture);
            }
        }
        
        internal static string OpenExternalLink_Menu {
            get {
                return ResourceManager.GetString("OpenExternalLink_Menu", resourceCulture);
            }
        }
        
        internal static string OpenFileForSaveError {
            get {
                return ResourceManager.GetString("OpenFileForSaveError", resourceCulture);
            }
        }
        
        internal static string OpenLatestBuildDetails_Menu {
            get {
                return ResourceManager.GetString("OpenLatestBuildDetails_Menu", resourceCulture);
            }
        }
        
        internal static string OpenRepoWorkspace {
            get {
                return ResourceManager.GetString("OpenRepoWorkspace", resourceCulture);
            }
        }
        
        internal static string OpenRepoWorkspace_Menu {
            get {
                return ResourceManager.GetString("OpenRepoWorkspace_Menu", resourceCulture);
            }
        }
        
        internal static string OperationInProgress {
            get {
                return ResourceManager.GetString("OperationInProgress", resourceCulture);
            }
        }
        
        internal static string OverviewTab {
            get {
                return ResourceManager.GetString("OverviewTab", resourceCulture);
            }
        }
        
        internal static string PersonalBuild {
            get {
                return ResourceManager.GetString("PersonalBuild", resourceCulture);
            }
        }
        
        internal static string ProgressLabel {
            get {
                return ResourceManager.GetString("ProgressLabel", resourceCulture);
            }
        }
        
        internal static string PropertiesTab {
            get {
                return ResourceManager.GetString("PropertiesTab", resourceCulture);
            }
        }
        
        internal static string Refresh_Menu {
            get {
                return ResourceManager.GetString("Refresh_Menu", resourceCulture);
            }
        }
        
        internal static string RefreshBuildDefinitions {
            get {
                return ResourceManager.GetString("RefreshBuildDefinitions", resourceCulture);
            }
        }
        
        internal static string RefreshBuildEngines {
            get {
                return ResourceManager.GetString("RefreshBuildEngines", resourceCulture);
            }
        }
        
        internal static string RefreshBuildsFolder {
            get {
                return ResourceManager.GetString("RefreshBuildsFolder", resourceCulture);
            }
        }
        
        internal static string RefreshLabel {
            get {
                return ResourceManager.GetString("RefreshLabel", resourceCulture);
            }
        }
        
        internal static string RefreshToolTip {
            get {
                return ResourceManager.GetString("RefreshToolTip", resourceCulture);
            }
        }
        
        internal static string REQUEST_ALREADY_IN_QUEUE {
            get {
                return ResourceManager.GetString("REQUEST_ALREADY_IN_QUEUE", resourceCulture);
            }
        }
        
        internal static string RequestBuild {
            get {
                return ResourceManager.GetString("RequestBuild", resourceCulture);
            }
        }
        
        internal static string RequestBuild_Menu {
            get {
                return ResourceManager.GetString("RequestBuild_Menu", resourceCulture);
            }
        }
        
        internal static string RequestBuildTitle {
            get {
                return ResourceManager.GetString("RequestBuildTitle", resourceCulture);
            }
        }
        
        internal static string RequesterLabel {
            get {
                return ResourceManager.GetString("RequesterLabel", resourceCulture);
            }
        }
        
        internal static string RequestingBuildFor {
            get {
                return ResourceManager.GetString("RequestingBuildFor", resourceCulture);
            }
        }
        
        internal static string RetreivingData {
            get {
                return ResourceManager.GetString("RetreivingData", resourceCulture);
            }
        }
        
        internal static string RetrievingBuild {
            get {
                return ResourceManager.GetString("RetrievingBuild", resourceCulture);
            }
        }
        
        internal static string RetrievingBuildResults {
            get {
                return ResourceManager.GetString("RetrievingBuildResults", resourceCulture);
            }
        }
        
        internal static string SaveFileError {
            get {
                return ResourceManager.GetString("SaveFileError", resourceCulture);
            }
        }
        
        internal static string ScheduledBuild {
            get {
                return ResourceManager.GetString("ScheduledBuild", resourceCulture);
            }
        }
        
        internal static string SearchForTaggedBuilds {
            get {
                return ResourceManager.GetString("SearchForTaggedBuilds", resourceCulture);
            }
        }
        
        internal static string SearchForTaggedBuilds_Menu {
            get {
                return ResourceManager.GetString("SearchForTaggedBuilds_Menu", resourceCulture);
            }
        }
        
        internal static string SelectFoldertoSave {
            get {
                return ResourceManager.GetString("SelectFoldertoSave", resourceCulture);
            }
        }
        
        internal static string SelectTestCaseForDetailsMsg {
            get {
                return ResourceManager.GetString("SelectTestCaseForDetailsMsg", resourceCulture);
            }
        }
        
        internal static string SetOverviewTabData {
            get {
                return ResourceManager.GetString("SetOverviewTabData", resourceCulture);
            }
        }
        
        internal static string SetTabData {
            get {
                return ResourceManager.GetString("SetTabData", resourceCulture);
            }
        }
        
        internal static string ShowBuildActivity {
            get {
                return ResourceManager.GetString("ShowBuildActivity", resourceCulture);
            }
        }
        
        internal static string ShowBuildActivity_Menu {
            get {
                return ResourceManager.GetString("ShowBuildActivity_Menu", resourceCulture);
            }
        }
        
        internal static string ShowBuildQueue {
            get {
                return ResourceManager.GetString("ShowBuildQueue", resourceCulture);
            }
        }
        
        internal static string ShowBuildQueue_Menu {
            get {
                return ResourceManager.GetString("ShowBuildQueue_Menu", resourceCulture);
            }
        }
        
        internal static string ShowBuildResults {
            get {
                return ResourceManager.GetString("ShowBuildResults", resourceCulture);
            }
        }
        
        internal static string ShowBuildResults_Menu {
            get {
                return ResourceManager.GetString("ShowBuildResults_Menu", resourceCulture);
            }
        }
        
        internal static string ShowBuildResultsForEngine_Menu {
            get {
                return ResourceManager.GetString("ShowBuildResultsForEngine_Menu", resourceCulture);
            }
        }
        
        internal static string ShowChangesForBuild {
            get {
                return ResourceManager.GetString("ShowChangesForBuild", resourceCulture);
            }
        }
        
        internal static string ShowChangesForBuild_Menu {
            get {
                return ResourceManager.GetString("ShowChangesForBuild_Menu", resourceCulture);
            }
        }
        
        internal static string ShowPersonalBuildsToolTip {
            get {
                return ResourceManager.GetString("ShowPersonalBuildsToolTip", resourceCulture);
            }
        }
        
        internal static string SnapshotContribName {
            get {
                return ResourceManager.GetString("SnapshotContribName", resourceCulture);
            }
        }
        
        internal static string StartTimeLabel {
            get {
                return ResourceManager.GetString("StartTimeLabel", resourceCulture);
            }
        }
        
        internal static string StateLabel {
            get {
                return ResourceManager.GetString("StateLabel", resourceCulture);
            }
        }
        
        internal static string StatusLabel {
            get {
                return ResourceManager.GetString("StatusLabel", resourceCulture);
            }
        }
        
        internal static string SubscribeToBuildFeed_Menu {
            get {
                return ResourceManager.GetString("SubscribeToBuildFeed_Menu", resourceCulture);
            }
        }
        
        internal static string TagBuildResult_Menu {
            get {
                return ResourceManager.GetString("TagBuildResult_Menu", resourceCulture);
            }
        }
        
        internal static string TagesLabel {
            get {
                return ResourceManager.GetString("TagesLabel", resourceCulture);
            }
        }
        
        internal static string TaggingBuild {
            get {
                return ResourceManager.GetString("TaggingBuild", resourceCulture);
            }
        }
        
        internal static string TaggingbuildresultMsg {
            get {
                return ResourceManager.GetString("TaggingbuildresultMsg", resourceCulture);
            }
        }
        
        internal static string Tests {
            get {
                return ResourceManager.GetString("Tests", resourceCulture);
            }
        }
        
        internal static string TestsTab {
            get {
                return ResourceManager.GetString("TestsTab", resourceCulture);
            }
        }
        
        internal static string TestWorkItemSummary {
            get {
                return ResourceManager.GetString("TestWorkItemSummary", resourceCulture);
            }
        }
        
        internal static string TimeInQueueLabel {
            get {
                return ResourceManager.GetString("TimeInQueueLabel", resourceCulture);
            }
        }
        
        internal static string ToolWindowTitle {
            get {
                return ResourceManager.GetString("ToolWindowTitle", resourceCulture);
            }
        }
        
        internal static string UnknownTestFailureMsg {
            get {
                return ResourceManager.GetString("UnknownTestFailureMsg", resourceCulture);
            }
        }
        
        internal static string Unlabeled {
            get {
                return ResourceManager.GetString("Unlabeled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Work items included in the build.
        /// </summary>
        internal static string WorkItemHeader {
            get {
                return ResourceManager.GetString("WorkItemHeader", resourceCulture);
            }
        }
        
        internal static string WorkItemsContribName {
            get {
                return ResourceManager.GetString("WorkItemsContribName", resourceCulture);
            }
        }
        
        internal static string WorkItemsIncluded {
            get {
                return ResourceManager.GetString("WorkItemsIncluded", resourceCulture);
            }
        }
        
        internal static string WorkItemsReported {
            get {
                return ResourceManager.GetString("WorkItemsReported", resourceCulture);
            }
        }
        
        internal static string WorkspaceContribName {
            get {
                return ResourceManager.GetString("WorkspaceContribName", resourceCulture);
            }
        }
        
        internal static string WorkspaceNotFound {
            get {
                return ResourceManager.GetString("WorkspaceNotFound", resourceCulture);
            }
        }
        
        internal static string WorkspaceNotFound_MessageId {
            get {
                return ResourceManager.GetString("WorkspaceNotFound_MessageId", resourceCulture);
            }
        }
        
        internal static string WorkspaceNotFound_UserAction {
            get {
                return ResourceManager.GetString("WorkspaceNotFound_UserAction", resourceCulture);
            }
        }
        
        internal static string WorkspaceNotFound_UserExplanation {
            get {
                return ResourceManager.GetString("WorkspaceNotFound_UserExplanation", resourceCulture);
            }
        }
    }
}
