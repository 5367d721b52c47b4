using System.Runtime.Serialization;
namespace com.ibm.team.scm.dto
{
	/// <summary>Result of a workspace operation that carries an update report.</summary>
	[DataContract(Name = "WorkspaceUpdateReportResult", Namespace = "com.ibm.team.scm.dto")]
	public class WorkspaceUpdateReportResult : WorkspaceOperationResult
	{
		/// <summary>
		/// The wire order is RefreshResult, then Report, because base members precede derived ones.
		/// </summary>
		private UpdateReport _report;

		[DataMember(Name = "report", Order = 1)]
		public  UpdateReport Report
		{
			get
			{
				return _report;
			}
			set
			{
				_report = value;
			}
		}

	}
}
