/*
 * The handle form of a file item, carrying only the inherited handle members.
 */
using System.Runtime.Serialization;
namespace com.ibm.team.filesystem {
	[DataContract(Namespace="com.ibm.team.filesystem")]
	public class FileItemHandle : com.ibm.team.scm.VersionableHandle, IFileItemHandle {
	}
}
