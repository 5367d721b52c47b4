/*
 * Base result of workspace operations, holding a refresh result; WorkspaceUpdateReportResult and
 * its subclasses inherit it, so those responses serialize RefreshResult before their own members.
 */
using System.Runtime.Serialization;
namespace com.ibm.team.scm.dto
{
	/// <summary>Result of a workspace operation.</summary>
	[DataContract(Name = "WorkspaceOperationResult", Namespace = "com.ibm.team.scm.dto")]
	public class WorkspaceOperationResult : com.ibm.team.repository.dtos.Value
	{
		private WorkspaceRefreshResult _refreshResult;

		[DataMember(Name = "refreshResult", Order = 1)]
		public  WorkspaceRefreshResult RefreshResult
		{
			get
			{
				return _refreshResult;
			}
			set
			{
				_refreshResult = value;
			}
		}

	}
}
