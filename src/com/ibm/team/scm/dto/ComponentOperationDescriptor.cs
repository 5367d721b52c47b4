using System.Runtime.Serialization;
namespace com.ibm.team.scm.dto
{
	/// <summary>Describes a per-component operation. This operation is used in multi-component workspace operations</summary>
	[DataContract(Name = "ComponentOperationDescriptor", Namespace = "com.ibm.team.scm.dto")]
	public class ComponentOperationDescriptor : com.ibm.team.repository.dtos.Value
	{
		private int _kind;
		private IComponentHandle _component;
		/// <summary>
		/// Seed is typed as a general Item, so any item type compiles. Which type the server
		/// accepts depends on Kind.
		/// </summary>
		private com.ibm.team.repository.Item _seed;
		private bool _requiresDetailedReport;
		/// <summary>
		/// This is a full Workspace object, not a handle.
		/// </summary>
		private Workspace _source;
		private com.ibm.team.scm.dto2.WorkspaceComponentState _workspaceComponentState;

		///<summary>The desired operation to perform on the given component.  The   constants for this can be found in IComponentOpConstants. The legal operations for setting here are UPDATE, ACCEPT, REPLACE,   CREATE_FROM_SNAPSHOT and CREATE_FROM_BASELINE_SET.</summary>
		[DataMember(Name = "kind", Order = 1)]
		public  int Kind
		{
			get
			{
				return _kind;
			}
			set
			{
				_kind = value;
			}
		}

		///<summary>The component for which the operation is valid.</summary>
		[DataMember(Name = "component", Order = 2)]
		public  IComponentHandle Component
		{
			get
			{
				return _component;
			}
			set
			{
				_component = value;
			}
		}

		///<summary>Baseline for use in a replace, create_from_baseline, or accept with latest baseline operation.  NOTE:  Any changes made into the   workspace before the replace are not guaranteed to be kept.  They are not reflected in   the resulting change report, so they are not accounted for.  Attempting to replace   with this workspace after committing any changes will cause an error.</summary>
		[DataMember(Name = "seed", Order = 3)]
		public  com.ibm.team.repository.Item Seed
		{
			get
			{
				return _seed;
			}
			set
			{
				_seed = value;
			}
		}

		///<summary>Flag for being verboes.  If the operation is a replace, seting this   to true will cause the update report for the replace to contain an item entry   for all items in the resulting workspace.  Set this only if you really need it as   reporting the extra items is time consuming.</summary>
		[DataMember(Name = "requiresDetailedReport", Order = 4)]
		public  bool RequiresDetailedReport
		{
			get
			{
				return _requiresDetailedReport;
			}
			set
			{
				_requiresDetailedReport = value;
			}
		}

		[DataMember(Name = "source", Order = 5)]
		public  Workspace Source
		{
			get
			{
				return _source;
			}
			set
			{
				_source = value;
			}
		}

		/// <summary>Workspace Component State specifies the component-specific information used to   create a component in a workspace. This is currently an implementation detail of auto   baselining.</summary>
		[DataMember(Name = "workspaceComponentState", Order = 6)]
		public  com.ibm.team.scm.dto2.WorkspaceComponentState WorkspaceComponentState
		{
			get
			{
				return _workspaceComponentState;
			}
			set
			{
				_workspaceComponentState = value;
			}
		}

	}
}
