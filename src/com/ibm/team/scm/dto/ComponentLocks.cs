using System.Runtime.Serialization;
namespace com.ibm.team.scm.dto
{
	/// <summary>A pairing between a component and locks that are relevant to that component. Instances of this type are return values of IScmService.listLocks.</summary>
	[DataContract(Name = "ComponentLocks", Namespace = "com.ibm.team.scm.dto")]
	public class ComponentLocks : com.ibm.team.repository.dtos.Value
	{
		private IComponentHandle _component;
		/// <summary>
		/// The locks are grouped by contributor within the component.
		/// </summary>
		private ContributorLocks[] _contributorLocks;
		/// <summary>
		/// This is a long timestamp. Its unit comes from the server, and it is 0 when unset.
		/// </summary>
		private long _lockTime;

		[DataMember(Name = "component", Order = 1)]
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

		[DataMember(Name = "contributorLocks", Order = 2)]
		public  ContributorLocks[] ContributorLocks
		{
			get
			{
				return _contributorLocks;
			}
			set
			{
				_contributorLocks = value;
			}
		}

		[DataMember(Name = "lockTime", Order = 3)]
		public  long LockTime
		{
			get
			{
				return _lockTime;
			}
			set
			{
				_lockTime = value;
			}
		}

	}
}
