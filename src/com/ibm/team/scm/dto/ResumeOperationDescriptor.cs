/*
 * Adds an integer flags field to the siloed workspace operation descriptor, written after the
 * inherited members.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto
{
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class ResumeOperationDescriptor : SiloedWorkspaceOperationDescriptor
	{
		[DataMember(Name = "flags", Order = 1)]
		public int Flags
		{
			get;
			set;
		}
	}
}
