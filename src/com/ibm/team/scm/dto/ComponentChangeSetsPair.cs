/*
 * Pairs one component handle with an array of change set handles for transfer; its members match
 * ComponentChangeSetEntry, but its own contract name keeps the two types apart when serialized.
 */
using System.Runtime.Serialization;
namespace com.ibm.team.scm.dto
{
	[DataContract(Name = "ComponentChangeSetsPair", Namespace = "com.ibm.team.scm.dto")]
	public class ComponentChangeSetsPair : com.ibm.team.repository.dtos.Value
	{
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
