/*
 * Carries one link record as eleven string members under the data-contract namespace above, with
 * no logic, so each value is exactly what the payload held.
 */
namespace com.ibm.team.filesystem.rest.client.sync {
	using System.Runtime.Serialization;

	[DataContract(Namespace="com.ibm.team.filesystem.rest.client.sync")]
	public class OslcLinkDTO : com.ibm.team.repository.dtos.Value {
		/// <summary>
		/// The Name string, not the C# property name, is the wire key, so renaming the property
		/// leaves the payload unchanged but editing Name breaks the contract.
		/// </summary>
		[DataMember(Name="linkTypeId", Order=1)]
		public string LinkTypeId { get; set; }
		[DataMember(Name="localDescription", Order=2)]
		public string LocalDescription { get; set; }
		[DataMember(Name="repositoryId", Order=3)]
		public string RepositoryId { get; set; }
		[DataMember(Name="repositoryUrl", Order=4)]
		public string RepositoryUrl { get; set; }
		[DataMember(Name="resolvedDescription", Order=5)]
		public string ResolvedDescription { get; set; }
		/// <summary>
		/// None of these strings is parsed or checked, and an absent key leaves null.
		/// </summary>
		[DataMember(Name="resolvedIconUri", Order=6)]
		public string ResolvedIconUri { get; set; }
		[DataMember(Name="targetExtraInfo", Order=7)]
		public string TargetExtraInfo { get; set; }
		[DataMember(Name="targetContentType", Order=8)]
		public string TargetContentType { get; set; }
		[DataMember(Name="targetRepositoryId", Order=9)]
		public string TargetRepositoryId { get; set; }
		[DataMember(Name="targetRepositoryUrl", Order=10)]
		public string TargetRepositoryUrl { get; set; }
		[DataMember(Name="targetUri", Order=11)]
		public string TargetUri { get; set; }
	}
}
