/*
 * Change detail that holds a single flag, Executable, which reads as false when its key is absent.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.filesystem.rest.client.patch
{
	[DataContractAttribute(Namespace = "com.ibm.team.filesystem.rest.client.patch")]
	public class ExecuteBitChangeDetailDTO : ChangeDetailDTO
	{
		[DataMemberAttribute(Name = "executable", Order = 1)]
		public bool Executable { get; set; }
	}
}
