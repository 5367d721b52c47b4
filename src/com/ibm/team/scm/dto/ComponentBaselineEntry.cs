using System.Runtime.Serialization;
namespace com.ibm.team.scm.dto
{
	/// <summary>A component-baseline pair. This is defined here instead of as a map entry because we prefer a simple, typesafe   representation that can be used in returned values and transmitted to clients.</summary>
	[DataContract(Name = "ComponentBaselineEntry", Namespace = "com.ibm.team.scm.dto")]
	public class ComponentBaselineEntry : com.ibm.team.repository.dtos.Value
	{
		/// <summary>
		/// This holds many baselines for one component, unlike BasisMapping, which holds one.
		/// </summary>
		private IBaselineHandle[] _baselines;
		private IComponentHandle _component;

		[DataMember(Name = "baselines", Order = 1)]
		public  IBaselineHandle[] Baselines
		{
			get
			{
				return _baselines;
			}
			set
			{
				_baselines = value;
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
