/*
 * Links an item, identified by a plain string id, to two versionable handles: a merge predecessor
 * and a predecessor.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.scm.dto
{
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class PredecessorInfo : com.ibm.team.repository.dtos.Value
	{
		/// <summary>
		/// The id is a string rather than a handle, so no type check applies to it.
		/// </summary>
		[DataMember(Name = "itemId", Order = 1)]
		public string ItemId
		{
			get;
			set;
		}

		[DataMember(Name = "mergePredecessor", Order = 2)]
		public IVersionableHandle MergePredecessor
		{
			get;
			set;
		}

		[DataMember(Name = "predecessor", Order = 3)]
		public IVersionableHandle Predecessor
		{
			get;
			set;
		}
	}
}
