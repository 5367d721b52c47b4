/*
 * Puts the repository Content type under the filesystem contract namespace without adding members.
 */
using System.Runtime.Serialization;
namespace com.ibm.team.filesystem {
	[DataContract(Namespace="com.ibm.team.filesystem")]
	public class FileContent : com.ibm.team.repository.Content {
	}
}
