/*
 * Names a history source through four references: a workspace-component pair, a change history
 * handle, a baseline handle and a graph node id string.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.scm.dto
{
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class HistoryProvider : com.ibm.team.repository.dtos.Value
	{
		[DataMember(Name = "workspaceComponentPair", Order = 1)]
		public WorkspaceComponentPair WorkspaceComponentPair
		{
			get;
			set;
		}

		[DataMember(Name = "changeHistory", Order = 2)]
		public IChangeHistoryHandle ChangeHistory
		{
			get;
			set;
		}

		[DataMember(Name = "baseline", Order = 3)]
		public IBaselineHandle Baseline
		{
			get;
			set;
		}

		/// <summary>
		/// The node id is an opaque string, and nothing here checks that it agrees with the other
		/// three fields.
		/// </summary>
		[DataMember(Name = "graphNodeId", Order = 4)]
		public string GraphNodeId
		{
			get;
			set;
		}
	}
}
