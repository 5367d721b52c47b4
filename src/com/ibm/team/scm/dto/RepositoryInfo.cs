/*
 * Identifies a repository by an id string and a URL string; neither one is parsed or validated
 * here.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.scm.dto
{
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class RepositoryInfo : com.ibm.team.repository.dtos.Value
	{
		[DataMember(Name = "repoId", Order = 1)]
		public string RepoId
		{
			get;
			set;
		}

		[DataMember(Name = "repoURL", Order = 2)]
		public string RepoURL
		{
			get;
			set;
		}
	}
}
