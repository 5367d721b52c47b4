/*
 * Wraps ScmComponentFolderEntryReport records under folderEntryReports, so reports for several
 * component ids travel in one array.
 */
using com.ibm.team.repository;
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.rich.rest.dto {
	[DataContract(Namespace="com.ibm.team.scm.rich.rest.dto")]
	public class ScmComponentFolderEntryReportList : Value {
		[DataMember(Name="folderEntryReports", Order=1)]
		public ScmComponentFolderEntryReport[] FolderEntryReports { get; set; }
	}
}
