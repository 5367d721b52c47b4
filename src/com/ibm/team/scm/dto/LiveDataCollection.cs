/*
 * Bundles live workspace data, active change sets, baseline sets and active history graph nodes,
 * the last typed from the dto2 namespace, into one payload.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;
using com.ibm.team.scm.dto2;

namespace com.ibm.team.scm.dto
{
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class LiveDataCollection : com.ibm.team.repository.dtos.Value
	{
		/// <summary>
		/// Each array can be null or empty on its own, and this type enforces no relation between
		/// them.
		/// </summary>
		[DataMember(Name = "workspaceData", Order = 1)]
		public LiveWorkspaceData[] WorkspaceData
		{
			get;
			set;
		}

		[DataMember(Name = "activeChangeSets", Order = 2)]
		public ChangeSet[] ActiveChangeSets
		{
			get;
			set;
		}

		[DataMember(Name = "baselineSets", Order = 3)]
		public BaselineSet[] BaselineSets
		{
			get;
			set;
		}

		[DataMember(Name = "activeHistoryGraphNodes", Order = 4)]
		public HistoryGraphNodeDTO[] ActiveHistoryGraphNodes
		{
			get;
			set;
		}
	}
}
