/*
 * Carries a user id and a second string named truth; both are serialized as plain strings.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.scm.dto
{
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class ScmAuthToken : com.ibm.team.repository.dtos.Value
	{
		[DataMember(Name = "userid", Order = 1)]
		public string Userid
		{
			get;
			set;
		}

		[DataMember(Name = "truth", Order = 2)]
		public string Truth
		{
			get;
			set;
		}
	}
}
