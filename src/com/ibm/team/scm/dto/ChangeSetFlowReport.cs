/*
 * Pairs one change set with an array of workspaces and an integer flow type, as a single
 * serializable report value.
 */
using System.Runtime.Serialization;
namespace com.ibm.team.scm.dto
{
	/// <summary>A change set flow report.  This is returned from the   getChangeSetFlow method</summary>
	[DataContract(Name = "ChangeSetFlowReport", Namespace = "com.ibm.team.scm.dto")]
	public class ChangeSetFlowReport : com.ibm.team.repository.dtos.Value
	{
		private IChangeSetHandle _changeSet;
		private IWorkspaceHandle[] _workspaces;
		/// <summary>
		/// A plain int that this class neither interprets nor range-checks; a report that never
		/// sets it carries zero.
		/// </summary>
		private int _flowType;

		[DataMember(Name = "changeSet", Order = 1)]
		public  IChangeSetHandle ChangeSet
		{
			get
			{
				return _changeSet;
			}
			set
			{
				_changeSet = value;
			}
		}

		[DataMember(Name = "workspaces", Order = 2)]
		public  IWorkspaceHandle[] Workspaces
		{
			get
			{
				return _workspaces;
			}
			set
			{
				_workspaces = value;
			}
		}

		[DataMember(Name = "flowType", Order = 3)]
		public  int FlowType
		{
			get
			{
				return _flowType;
			}
			set
			{
				_flowType = value;
			}
		}

	}
}
