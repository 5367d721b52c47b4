/*
 * Adds a workspace operation descriptor to the inherited root id and version.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto
{
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class DescribeReplicationParameter : ReplicationParameter
	{
		[DataMember(Name = "operation", Order = 1)]
		public WorkspaceOperationDescriptor Operation
		{
			get;
			set;
		}
	}
}
