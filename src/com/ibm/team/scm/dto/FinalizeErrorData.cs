/*
 * Reports an integer error code with two versionable handles, one named itemOrphaned and one named
 * missingParent.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.scm.dto
{
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class FinalizeErrorData : com.ibm.team.repository.dtos.Value
	{
		/// <summary>
		/// The code is a raw int, and no named values for it are defined in this type.
		/// </summary>
		[DataMember(Name = "errorCode", Order = 1)]
		public int ErrorCode
		{
			get;
			set;
		}

		[DataMember(Name = "itemOrphaned", Order = 2)]
		public IVersionableHandle ItemOrphaned
		{
			get;
			set;
		}

		[DataMember(Name = "missingParent", Order = 3)]
		public IVersionableHandle MissingParent
		{
			get;
			set;
		}
	}
}
