using System.Runtime.Serialization;
namespace com.ibm.team.scm.dto
{
	/// <summary>A basis mapping is a mapping between a workspace or an inferred remote workspace and one of its baselines.   This is here instead of using an array of Java 1.1 map.entry objects because we prever a simple, typesafe representation   that can be passed in the body of a request or response.</summary>
	[DataContract(Name = "BasisMapping", Namespace = "com.ibm.team.scm.dto")]
	public class BasisMapping : com.ibm.team.repository.dtos.Value
	{
		/// <summary>
		/// This pairs one baseline with its component. Two arrays of these stand in for the local
		/// and remote map sides.
		/// </summary>
		private IBaselineHandle _baseline;
		private IComponentHandle _component;

		/// <summary>
		/// A null baseline or component still serializes as nil, so a reader should check both
		/// before using the mapping as a map entry.
		/// </summary>
		[DataMember(Name = "baseline", Order = 1)]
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
