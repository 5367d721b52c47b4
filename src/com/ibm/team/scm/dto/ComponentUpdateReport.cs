/*
 * Records one component handle together with an integer kind; this class neither interprets nor
 * range-checks the int, and an unset kind is zero.
 */
using System.Runtime.Serialization;
namespace com.ibm.team.scm.dto
{
	[DataContract(Name = "ComponentUpdateReport", Namespace = "com.ibm.team.scm.dto")]
	public class ComponentUpdateReport : com.ibm.team.repository.dtos.Value
	{
		private int _kind;
		private IComponentHandle _component;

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
