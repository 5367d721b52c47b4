/*
 * Describes a link attached to a project area: a label, target and icon URLs, a link type string,
 * a unique id, and a handle back to the owning area. Because it implements IProjectLinkHandle, a
 * full link can sit where ProjectArea.InternalProjectLinks expects handles.
 */
using com.ibm.team.repository;

using System.Runtime.Serialization;
namespace com.ibm.team.process {
	[DataContract(Namespace="com.ibm.team.process")]
	public class ProjectLink
		: Auditable, IProjectLinkHandle
	{
		
		[DataMember(Name=@"label", Order=1)]
		public string Label { get; set; } 
		
		[DataMember(Name=@"targetUrl", Order=2)]
		public string TargetUrl { get; set; } 
		
		[DataMember(Name=@"iconUrl", Order=3)]
		public string IconUrl { get; set; } 
		
		[DataMember(Name=@"linkType", Order=4)]
		public string LinkType { get; set; } 
		
		[DataMember(Name=@"projectArea", Order=5)]
		public IProjectAreaHandle ProjectArea { get; set; } 
		
		[DataMember(Name=@"uniqueId", Order=6)]
		public string UniqueId { get; set; } 
		
	}
}
