using System.Runtime.Serialization;
namespace com.ibm.team.scm.dto
{
	/// <summary>A descriptor for an operation that initializes a workspace from a snapshot. It has no other options than the base   workspace operation descriptor.</summary>
	[DataContract(Name = "CloneSnapshotOperationDescriptor", Namespace = "com.ibm.team.scm.dto")]
	public class CloneSnapshotOperationDescriptor : WorkspaceOperationDescriptor
	{
		/// <summary>
		/// This is the snapshot the new workspace starts from. It serializes after the inherited
		/// WorkspaceOperationDescriptor members.
		/// </summary>
		private IBaselineSetHandle _snapshot;

		[DataMember(Name = "snapshot", Order = 1)]
		public  IBaselineSetHandle Snapshot
		{
			get
			{
				return _snapshot;
			}
			set
			{
				_snapshot = value;
			}
		}

	}
}
