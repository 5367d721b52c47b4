/*
 * Groups an array of AncestorReport values with a single component handle, so ancestry results can
 * be returned per component in one value.
 */
using System.Runtime.Serialization;
namespace com.ibm.team.scm.dto
{
	[DataContract(Name = "ComponentizedAncestorReport", Namespace = "com.ibm.team.scm.dto")]
	public class ComponentizedAncestorReport : com.ibm.team.repository.dtos.Value
	{
		private AncestorReport[] _reports;
		private IComponentHandle _component;

		[DataMember(Name = "reports", Order = 1)]
		public  AncestorReport[] Reports
		{
			get
			{
				return _reports;
			}
			set
			{
				_reports = value;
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
