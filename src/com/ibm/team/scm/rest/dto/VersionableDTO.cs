/*
 * Bundles a versionable with its workspace, component, creator, label and path, and with an array
 * of children, serialized in member Order one to seven.
 */
using System.ComponentModel;
using System.IO;
using com.ibm.team.repository;
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;


namespace com.ibm.team.scm.rest.dto {
	[DataContract(Namespace="com.ibm.team.scm.rest.dto")]
	public class VersionableDTO : Virtual {
		[DataMember(Name="workspace", Order=1)]
		public Workspace Workspace { get; set; }
		
		[DataMember(Name="component", Order=2)]
		public Component Component { get; set; }
		
		[DataMember(Name="creator", Order=3)]
		public ContributorDTO Creator { get; set; }
		
		[DataMember(Name="label", Order=4)]
		public string Label { get; set; }
		
		[DataMember(Name="path", Order=5)]
		public string Path { get; set; }
		
		[DataMember(Name="versionable", Order=6)]
		public Versionable Versionable { get; set; }
		
		/// <summary>
		/// Children is typed as Versionable, the same type as the Versionable member, not as
		/// VersionableDTO.
		/// </summary>
		[DataMember(Name="children", Order=7)]
		public Versionable[] Children { get; set; }
	}
}
