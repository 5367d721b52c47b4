/*
 * Extends the update-report result with the affected change set and an array of updated child
 * components, so one response carries the refresh result, the update report and the hierarchy
 * changes.
 */
using System.Runtime.Serialization;
namespace com.ibm.team.scm.dto
{
	[DataContract(Name = "ComponentHierarchyUpdateResult", Namespace = "com.ibm.team.scm.dto")]
	public class ComponentHierarchyUpdateResult : WorkspaceUpdateReportResult
	{
		private ChangeSet _affectedChangeSet;
		private Component[] _updatedChildren;

		[DataMember(Name = "affectedChangeSet", Order = 1)]
		public  ChangeSet AffectedChangeSet
		{
			get
			{
				return _affectedChangeSet;
			}
			set
			{
				_affectedChangeSet = value;
			}
		}

		[DataMember(Name = "updatedChildren", Order = 2)]
		public  Component[] UpdatedChildren
		{
			get
			{
				return _updatedChildren;
			}
			set
			{
				_updatedChildren = value;
			}
		}

	}
}
