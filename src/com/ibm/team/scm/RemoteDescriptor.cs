/*
 * Carries a repository root and URI as two strings, serialized as repoRoot and then repoURI.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.scm
{
	[DataContract(Namespace = "com.ibm.team.scm")]
	public class RemoteDescriptor : com.ibm.team.repository.dtos.Value
	{
		[DataMember(Name = "repoRoot", Order = 1)]
		public string RepoRoot
		{
			get;
			set;
		}

		[DataMember(Name = "repoURI", Order = 2)]
		public string RepoURI
		{
			get;
			set;
		}
	}
}
