/*
 * Tags one folder entry report with a component handle, so that reports from several components
 * can be returned together and still be told apart.
 */
using System.Runtime.Serialization;
namespace com.ibm.team.scm.dto
{
	[DataContract(Name = "ComponentizedFolderEntryReport", Namespace = "com.ibm.team.scm.dto")]
	public class ComponentizedFolderEntryReport : com.ibm.team.repository.dtos.Value
	{
		private IComponentHandle _component;
		private FolderEntryReport _report;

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

		[DataMember(Name = "report", Order = 2)]
		public  FolderEntryReport Report
		{
			get
			{
				return _report;
			}
			set
			{
				_report = value;
			}
		}

	}
}
