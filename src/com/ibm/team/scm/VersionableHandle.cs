/*
 * The handle counterpart of Versionable, from which the file-item and symbolic-link handles
 * derive.
 */
using System.Runtime.Serialization;
namespace com.ibm.team.scm {
	[DataContract(Namespace="com.ibm.team.scm")]
	public class VersionableHandle : com.ibm.team.repository.UnmanagedItemHandle, IVersionableHandle {
	}
}
