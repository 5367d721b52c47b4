/*
 * Declares the reports REST contract as one interface extending ITeamModelledRestService, and
 * every operation in it ends with an IProgressMonitor argument. An operation that needs input
 * takes exactly one wrapper from the Params classes, each an IParameterWrapper that holds public
 * fields, so a caller fills a wrapper and passes it together with a monitor. Every operation name
 * starts with get or post. Several get and post pairs share one wrapper type, so a field added to
 * such a wrapper reaches both forms. Results come back as bool, String, String arrays or
 * descriptor DTOs, and many post operations return void.
 */
using System;

using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.dtos;
using com.ibm.team.repository.service;
using com.ibm.team.repository.service.@internal.dto;
using com.ibm.team.repository.common.transport;
using com.ibm.team.repository.common;
using com.ibm.team.vs.@internal.service.dto;

using com.ibm.team.reports.dto;


namespace com.ibm.team.reports.rest {
	/// <summary>
	/// The attribute carries the service name as a literal string that does not follow this
	/// interface's own namespace, so renaming or moving the C# interface leaves that string
	/// unchanged.
	/// </summary>
	[RestServiceName("com.ibm.team.reports.common.internal.service.IReportRestService")]
	public interface IReportRestService: com.ibm.team.repository.common.transport.ITeamModelledRestService {
		/// <summary>
		/// The flag and setting reads from here down to getCanSeeReports take no wrapper, so their
		/// arguments cannot scope them to a project area or a user.
		/// </summary>
		bool getCanDeployQuery(com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor);
		bool getCanManageFolder(com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor);
		String getDataWarehouseProvider(com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor);
		bool getIsDataWarehouseJobsEnabled(com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor);
		bool getIsReadOnlyModeEnabled(com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor);
		bool getShowArchived(com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor);
		String getXdcAuthType(com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor);
		bool getCanSeeReports(com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor);
		/// <summary>
		/// getQueryDescriptor takes only a queryUUID and returns one DTO. getQueryDescriptors
		/// instead takes owner, project area, folder, int flags, sortByName and filter, and returns
		/// an array.
		/// </summary>
		ReportQueryDescriptorDTO getQueryDescriptor(com.ibm.team.reports.rest.ParamsGetQueryDescriptor param, IProgressMonitor monitor);
		ReportQueryDescriptorDTO[] getQueryDescriptors(com.ibm.team.reports.rest.ParamsGetQueryDescriptors param, IProgressMonitor monitor);
		/// <summary>
		/// getReportDescriptors has no folder field, unlike the query descriptor form, but adds a
		/// String array named parameters. getReportDescriptor takes project area, report and query
		/// UUIDs together.
		/// </summary>
		ReportDescriptorDTO[] getReportDescriptors(com.ibm.team.reports.rest.ParamsGetReportDescriptors param, IProgressMonitor monitor);
		ReportDescriptorDTO getReportDescriptor(com.ibm.team.reports.rest.ParamsGetReportDescriptor param, IProgressMonitor monitor);
		FolderDescriptorDTO[] getRootFolderDescriptors(com.ibm.team.reports.rest.ParamsGetRootFolderDescriptors param, IProgressMonitor monitor);
		/// <summary>
		/// The system root variant takes no wrapper, so it has no owner, project area or flags to
		/// narrow it, unlike getRootFolderDescriptors above.
		/// </summary>
		FolderDescriptorDTO[] getSystemRootFolderDescriptors(com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor);
		FolderDescriptorDTO[] getFolderDescriptors(com.ibm.team.reports.rest.ParamsGetFolderDescriptors param, IProgressMonitor monitor);
		FolderDescriptorDTO getFolderDescriptor(com.ibm.team.reports.rest.ParamsGetFolderDescriptor param, IProgressMonitor monitor);
		/// <summary>
		/// The process area and source project area pair taken here reappears in
		/// ParamsSaveMissingReportDescriptors, which adds a reportIds array for
		/// postSaveMissingReportDescriptors.
		/// </summary>
		ReportDescriptorDTO[] getMissingSharedReportDescriptors(com.ibm.team.reports.rest.ParamsGetMissingSharedReportDescriptors param, IProgressMonitor monitor);
		/// <summary>
		/// getRenderedReport and postRenderReport share ParamsGetRenderedReport, and both return
		/// the rendering as a String. The query and bundle pairs below follow the same pattern with
		/// their own wrappers.
		/// </summary>
		String getRenderedReport(com.ibm.team.reports.rest.ParamsGetRenderedReport param, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor);
		String postRenderReport(com.ibm.team.reports.rest.ParamsGetRenderedReport param, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor);
		String getRenderedQuery(com.ibm.team.reports.rest.ParamsGetRenderedQuery param, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor);
		String postRenderQuery(com.ibm.team.reports.rest.ParamsGetRenderedQuery param, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor);
		String getRenderedReportFromBundle(com.ibm.team.reports.rest.ParamsGetRenderedReportFromBundle param, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor);
		String postRenderReportFromBundle(com.ibm.team.reports.rest.ParamsGetRenderedReportFromBundle param, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor);
		bool getShouldHideLegacy(com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor);
		String[] getAllSnapshotNames(com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor);
		bool getAreEtlsCurrentlyExecuting(com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor);
		/// <summary>
		/// Takes a wrapper holding a single type string and returns a String array.
		/// </summary>
		String[] getRegisteredFriendsForApplicationType(ParamsApplicationType param, IProgressMonitor monitor);
		/// <summary>
		/// The default query lookup is scoped by contributor and project area, but the default
		/// report lookup is scoped by project area only. The matching setters further down take
		/// different fields again.
		/// </summary>
		ReportQueryDescriptorDTO getDefaultQueryDescriptor(ParamsGetDefaultQueryDescriptor param, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor);
		ReportDescriptorDTO getDefaultReportDescriptor(ParamsGetDefaultReportDescriptor param, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor);
		bool getIsDWAdmin(com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor);
		/// <summary>
		/// This existence check and getContainingProjectAreaItemIds identify a report by reportId
		/// rather than by the reportUUID used elsewhere.
		/// </summary>
		bool getDoesReportDescriptorExist(ParamsDoesReportDescriptorExist param, IProgressMonitor monitor);
		String[] getContainingProjectAreaItemIds(ParamsGetProjectAreaItemIds param, IProgressMonitor monitor);
		/// <summary>
		/// getRepositoryRootItemId takes no input, while getRepoRootIdForTarget takes a url
		/// wrapper. Both return the id as a String.
		/// </summary>
		String getRepositoryRootItemId(IProgressMonitor monitor);
		String getRepoRootIdForTarget(ParamsGetRepoRootIdForTarget param, IProgressMonitor monitor);
		ProcessAreaDTO getProcessAreaByUUID(ParamsGetProcessAreaByUUID param, IProgressMonitor monitor);
		String[] getSnapshotSchedulingDefaults(com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor);

		/// <summary>
		/// Snapshot updates come in several scopes: all snapshots, all remote ones, a set chosen by
		/// int flags, one named snapshot with delta and overrideDisabled flags, or a precedence
		/// string.
		/// </summary>
		void postUpdateAllSnapshotData(com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor);
		void postUpdateAllRemoteSnapshotData(com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor);
		void postUpdateSomeSnapshotData(ParamsUpdateSomeSnapshots param, IProgressMonitor monitor);
		void postUpdateSnapshotData(com.ibm.team.reports.rest.ParamsUpdateSnapshot param, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor);
		void postRenamePublicURI(com.ibm.team.reports.rest.ParamsRenamePublicURI param, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor);
		void postUpdateSnapshotsDataByPrecedence(com.ibm.team.reports.rest.ParamsSnapshotPrecedence param, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor);
		/// <summary>
		/// Unlike the surrounding snapshot operations, the ping returns a bool. It shares
		/// ParamsSnapshotName with postCreateSnapshotSchema.
		/// </summary>
		bool postPingRemoteSnapshot(ParamsSnapshotName param, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor);
		/// <summary>
		/// Export all and import take only filePath and recordCount, while exporting one snapshot
		/// adds snapshotName to the same pair.
		/// </summary>
		void postExportAllSnapshotData(com.ibm.team.reports.rest.ParamsExportAllSnapshotData param, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor);
		void postExportSnapshotData(ParamsExportSnapshotData param, IProgressMonitor monitor);
		void postImportSnapshotData(ParamsImportSnapshotData param, IProgressMonitor monitor);
		/// <summary>
		/// Initialization returns a bool here, and a separate StatusDTO is read through
		/// getDataWarehouseInitializationStatus.
		/// </summary>
		bool postInitializeDataWarehouse(com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor);
		void postGrantReadAccess(com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor);
		StatusDTO getDataWarehouseInitializationStatus(com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor);
		void postCreateAllSnapshotSchemas(com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor);
		void postCreateSnapshotSchema(ParamsSnapshotName param, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor);

		/// <summary>
		/// The single-item delete, rename and reset operations each take one wrapper keyed by a
		/// UUID. The query delete also carries onlyIfInTempStorage, and reset also needs the
		/// projectAreaUUID.
		/// </summary>
		void postDeleteFolderDescriptor(com.ibm.team.reports.rest.ParamsDeleteFolderDescriptor param, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor);
		void postDeleteQueryDescriptor(com.ibm.team.reports.rest.ParamsDeleteQueryDescriptor param, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor);
		void postDeleteReportDescriptor(com.ibm.team.reports.rest.ParamsDeleteReportDescriptor param, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor);
		void postRenameFolderDescriptor(com.ibm.team.reports.rest.ParamsRenameFolderDescriptor param, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor);
		void postRenameQueryDescriptor(com.ibm.team.reports.rest.ParamsRenameQueryDescriptor param, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor);
		void postResetReportDescriptor(com.ibm.team.reports.rest.ParamsResetReportDescriptor param, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor);
		/// <summary>
		/// The three save operations return a String while the other descriptor changes return
		/// void. Each save wrapper holds its own UUID field beside the new values.
		/// </summary>
		String postSaveQueryDescriptor(com.ibm.team.reports.rest.ParamsSaveQueryDescriptor param, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor);
		String postSaveFolderDescriptor(com.ibm.team.reports.rest.ParamsSaveFolderDescriptor param, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor);
		String postSaveReportDescriptor(com.ibm.team.reports.rest.ParamsSaveReportDescriptor param, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor);
		void postSaveMissingReportDescriptors(ParamsSaveMissingReportDescriptors param, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor);
		/// <summary>
		/// Setting a default report needs a project area and a reportUUID, but setting a default
		/// query takes only a queryUUID.
		/// </summary>
		void postSetDefaultReportDescriptor(ParamsSetDefaultReportDescriptor param, IProgressMonitor monitor);
		void postFlushParameterValues(com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor);
		void postSetDefaultQueryDescriptor(ParamsSetDefaultQueryDescriptor param, IProgressMonitor monitor);
		/// <summary>
		/// Returns a String and takes parameterName and parameterValue as separate arrays, along
		/// with query and report UUIDs.
		/// </summary>
		String postSaveQueryParameters(ParamsSaveQueryParameters param, IProgressMonitor monitor);

		/// <summary>
		/// Both Etl data reads take no input and return a single String.
		/// </summary>
		String getApplicationEtlData(com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor);
		String getAllApplicationEtlData(com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor);

		/// <summary>
		/// The batch operations take UUID arrays. Move and copy add one destination folderUUID and
		/// the sharedIfNullFolder flag, and reports have only the batch delete.
		/// </summary>
		void postDeleteQueryDescriptors(com.ibm.team.reports.rest.ParamsPostDeleteQueryDescriptors param, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor);
		void postMoveQueryDescriptors(com.ibm.team.reports.rest.ParamsPostMoveQueryDescriptors param, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor);
		void postCopyQueryDescriptors(com.ibm.team.reports.rest.ParamsPostCopyQueryDescriptors param, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor);
		void postDeleteFolderDescriptors(com.ibm.team.reports.rest.ParamsPostDeleteFolderDescriptors param, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor);
		void postMoveFolderDescriptors(com.ibm.team.reports.rest.ParamsPostMoveFolderDescriptors param, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor);
		void postCopyFolderDescriptors(com.ibm.team.reports.rest.ParamsPostCopyFolderDescriptors param, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor);
		void postDeleteReportDescriptors(com.ibm.team.reports.rest.ParamsPostDeleteReportDescriptors param, com.ibm.team.foundation.core.operationrunner.IProgressMonitor monitor);
	}
}
