/*
 * Pairs an item handle and its path with two change set handles, named target and other.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.scm.dto
{
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class ItemOverlapData : com.ibm.team.repository.dtos.Value
	{
		[DataMember(Name = "item", Order = 1)]
		public IVersionableHandle Item
		{
			get;
			set;
		}

		[DataMember(Name = "path", Order = 2)]
		public string Path
		{
			get;
			set;
		}

		/// <summary>
		/// The two change set handles are independent, and nothing here checks that they differ or
		/// that either one is set.
		/// </summary>
		[DataMember(Name = "targetChangeSet", Order = 3)]
		public IChangeSetHandle TargetChangeSet
		{
			get;
			set;
		}

		[DataMember(Name = "otherChangeSet", Order = 4)]
		public IChangeSetHandle OtherChangeSet
		{
			get;
			set;
		}
	}
}
