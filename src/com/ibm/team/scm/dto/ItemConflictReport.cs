/*
 * Extends the base item report with four state id strings, which describe a conflict, and an array
 * of merge detail strings.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.scm.dto
{
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class ItemConflictReport : ItemBaseReport
	{
		/// <summary>
		/// These five members follow the three inherited ones, so the full order is
		/// previousStateId, item, component, and then this class's Order 1 to 5.
		/// </summary>
		[DataMember(Name = "originalSelectedContributorStateId", Order = 1)]
		public string OriginalSelectedContributorStateId
		{
			get;
			set;
		}

		[DataMember(Name = "commonAncestorStateId", Order = 2)]
		public string CommonAncestorStateId
		{
			get;
			set;
		}

		[DataMember(Name = "proposedContributorStateId", Order = 3)]
		public string ProposedContributorStateId
		{
			get;
			set;
		}

		[DataMember(Name = "selectedContributorStateId", Order = 4)]
		public string SelectedContributorStateId
		{
			get;
			set;
		}

		[DataMember(Name = "mergeDetails", Order = 5)]
		public string[] MergeDetails
		{
			get;
			set;
		}
	}
}
