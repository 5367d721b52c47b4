using System.Runtime.Serialization;
namespace com.ibm.team.scm.dto
{
	/// <summary>A pair containing versionable handles and a component, so that multiple versionable handles can be transmitted to clients or   returned in a single DTO together with their component.</summary>
	[DataContract(Name = "ComponentToVersionables", Namespace = "com.ibm.team.scm.dto")]
	public class ComponentToVersionables : com.ibm.team.repository.dtos.Value
	{
		/// <summary>
		/// These are the handles for one component, grouped so a batch can be sent together.
		/// </summary>
		private IVersionableHandle[] _items;
		private IComponentHandle _component;

		[DataMember(Name = "items", Order = 1)]
		public  IVersionableHandle[] Items
		{
			get
			{
				return _items;
			}
			set
			{
				_items = value;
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
