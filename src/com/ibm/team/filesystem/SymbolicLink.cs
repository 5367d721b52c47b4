/*
 * A versionable symbolic-link item that adds no members to Versionable.
 */
using System.Runtime.Serialization;
namespace com.ibm.team.filesystem {
	[DataContract(Namespace="com.ibm.team.filesystem")]
	public class SymbolicLink : com.ibm.team.scm.Versionable {
	}
}
