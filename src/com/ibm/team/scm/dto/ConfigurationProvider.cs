using System.Runtime.Serialization;
namespace com.ibm.team.scm.dto
{
	/// <summary>A class to hold the object in configuration id that must be in the local sync   graph in order to sync against a remote change history or a remote workspace.</summary>
	[DataContract(Name = "ConfigurationProvider", Namespace = "com.ibm.team.scm.dto")]
	public class ConfigurationProvider : com.ibm.team.repository.dtos.Value
	{
		/// <summary>
		/// Any combination of these members may be set. Which ones identify the provider is decided
		/// by the server.
		/// </summary>
		private WorkspaceComponentPair _workspaceComponentPair;
		private IChangeHistoryHandle _changeHistory;
		private IBaselineHandle _baseline;
		private IConfigurationHandle _configuration;
		/// <summary>
		/// The graph node id is an opaque string, passed back to the server unchanged.
		/// </summary>
		private string _graphNodeId;

		[DataMember(Name = "workspaceComponentPair", Order = 1)]
		public  WorkspaceComponentPair WorkspaceComponentPair
		{
			get
			{
				return _workspaceComponentPair;
			}
			set
			{
				_workspaceComponentPair = value;
			}
		}

		[DataMember(Name = "changeHistory", Order = 2)]
		public  IChangeHistoryHandle ChangeHistory
		{
			get
			{
				return _changeHistory;
			}
			set
			{
				_changeHistory = value;
			}
		}

		[DataMember(Name = "baseline", Order = 3)]
		public  IBaselineHandle Baseline
		{
			get
			{
				return _baseline;
			}
			set
			{
				_baseline = value;
			}
		}

		[DataMember(Name = "configuration", Order = 4)]
		public  IConfigurationHandle Configuration
		{
			get
			{
				return _configuration;
			}
			set
			{
				_configuration = value;
			}
		}

		[DataMember(Name = "graphNodeId", Order = 5)]
		public  string GraphNodeId
		{
			get
			{
				return _graphNodeId;
			}
			set
			{
				_graphNodeId = value;
			}
		}

	}
}
