using System.Runtime.Serialization;
namespace com.ibm.team.scm.dto
{
	/// <summary>Represents the minimal state of a component in a workspace, without revealing contained items.  Summaries aid in comparison of two components because numeric comparison is quick.  If summaries are different, state needs to be fetched to compare further.</summary>
	[DataContract(Name = "ComponentStateSummary", Namespace = "com.ibm.team.scm.dto")]
	public class ComponentStateSummary : com.ibm.team.repository.dtos.Value
	{
		/// <summary>
		/// Each state is a long, compared numerically between two summaries. Equal values let a
		/// caller skip fetching the full state.
		/// </summary>
		private long _changeHistoryState;
		private long _configurationState;
		private IComponentHandle _component;
		private long _lockState;
		private long _acceptQueueState;
		/// <summary>
		/// A 0 default is sent for any state that is unset, so unset and zero compare as equal.
		/// </summary>
		private long _currentPatchState;

		[DataMember(Name = "changeHistoryState", Order = 1)]
		public  long ChangeHistoryState
		{
			get
			{
				return _changeHistoryState;
			}
			set
			{
				_changeHistoryState = value;
			}
		}

		[DataMember(Name = "configurationState", Order = 2)]
		public  long ConfigurationState
		{
			get
			{
				return _configurationState;
			}
			set
			{
				_configurationState = value;
			}
		}

		[DataMember(Name = "component", Order = 3)]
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

		[DataMember(Name = "lockState", Order = 4)]
		public  long LockState
		{
			get
			{
				return _lockState;
			}
			set
			{
				_lockState = value;
			}
		}

		[DataMember(Name = "acceptQueueState", Order = 5)]
		public  long AcceptQueueState
		{
			get
			{
				return _acceptQueueState;
			}
			set
			{
				_acceptQueueState = value;
			}
		}

		[DataMember(Name = "currentPatchState", Order = 6)]
		public  long CurrentPatchState
		{
			get
			{
				return _currentPatchState;
			}
			set
			{
				_currentPatchState = value;
			}
		}

	}
}
