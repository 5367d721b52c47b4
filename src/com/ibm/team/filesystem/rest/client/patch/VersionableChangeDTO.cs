/*
 * Describes a change to one versionable item: its id, type, name and parent path hint, its before,
 * after and configuration state ids, a kind, a change type and a resolved flag. Child changes and
 * a dependency are given as id strings, and ChangeDetails holds entries typed as the
 * ChangeDetailDTO base.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.filesystem.rest.client.patch
{
	[DataContractAttribute(Namespace = "com.ibm.team.filesystem.rest.client.patch")]
	public class VersionableChangeDTO : com.ibm.team.repository.dtos.Value
	{
		/// <summary>
		/// Resolved reads as false when its key is absent.
		/// </summary>
		[DataMemberAttribute(Name = "resolved", Order = 1)]
		public bool Resolved { get; set; }
	
		[DataMemberAttribute(Name = "versionableItemId", Order = 2)]
		public string VersionableItemId { get; set; }
	
		[DataMemberAttribute(Name = "versionableType", Order = 3)]
		public string VersionableType { get; set; }
	
		[DataMemberAttribute(Name = "name", Order = 4)]
		public string Name { get; set; }
	
		[DataMemberAttribute(Name = "parentPathHint", Order = 5)]
		public string ParentPathHint { get; set; }
	
		[DataMemberAttribute(Name = "beforeStateId", Order = 6)]
		public string BeforeStateId { get; set; }
	
		[DataMemberAttribute(Name = "afterStateId", Order = 7)]
		public string AfterStateId { get; set; }
	
		[DataMemberAttribute(Name = "configurationStateId", Order = 8)]
		public string ConfigurationStateId { get; set; }
	
		[DataMemberAttribute(Name = "kind", Order = 9)]
		public string Kind { get; set; }
	
		[DataMemberAttribute(Name = "changeType", Order = 10)]
		public string ChangeType { get; set; }
	
		/// <summary>
		/// Incidentals and ChildChanges are string arrays that are null, not empty, when their keys
		/// are missing.
		/// </summary>
		[DataMemberAttribute(Name = "incidentals", Order = 11)]
		public string[] Incidentals { get; set; }
	
		/// <summary>
		/// ChangeDetails is typed as the base class; the subclasses in this namespace extend it
		/// with before and after values for each kind of change.
		/// </summary>
		[DataMemberAttribute(Name = "changeDetails", Order = 12)]
		public ChangeDetailDTO[] ChangeDetails { get; set; }
	
		[DataMemberAttribute(Name = "childChanges", Order = 13)]
		public string[] ChildChanges { get; set; }
	
		/// <summary>
		/// DependsOnId holds one string rather than an array; it is null when the key is absent.
		/// </summary>
		[DataMemberAttribute(Name = "dependsOnId", Order = 14)]
		public string DependsOnId { get; set; }
	}
}
