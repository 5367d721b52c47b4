/*
 * Ties a workspace operation to its errors, which are grouped as component-to-versionables
 * entries; operation is written first, then errors.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.scm.dto
{
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class GapDescription : com.ibm.team.repository.dtos.Value
	{
		[DataMember(Name = "operation", Order = 1)]
		public WorkspaceOperationDescriptor Operation
		{
			get;
			set;
		}

		[DataMember(Name = "errors", Order = 2)]
		public ComponentToVersionables[] Errors
		{
			get;
			set;
		}
	}
}
