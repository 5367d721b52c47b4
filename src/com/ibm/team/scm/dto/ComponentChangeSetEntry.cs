using System.Runtime.Serialization;
namespace com.ibm.team.scm.dto
{
	/// <summary>A component-changeSets pair. This is defined here instead of as a map entry because we prefer a simple, typesafe   representation that can be used in returned values and transmitted to clients.</summary>
	[DataContract(Name = "ComponentChangeSetEntry", Namespace = "com.ibm.team.scm.dto")]
	public class ComponentChangeSetEntry : com.ibm.team.repository.dtos.Value
	{
		/// <summary>
		/// This holds many change sets for one component. ChangeSetsPair below has the same shape
		/// but a different contract name.
		/// </summary>
		private IChangeSetHandle[] _changeSets;
		private IComponentHandle _component;

		[DataMember(Name = "changeSets", Order = 1)]
		public  IChangeSetHandle[] ChangeSets
		{
			get
			{
				return _changeSets;
			}
			set
			{
				_changeSets = value;
			}
		}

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

	}
}
