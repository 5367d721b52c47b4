/*
 * Describes a project area as a data contract that extends ProcessArea and also serves as an
 * IProjectAreaHandle. Its 18 members serialize after any base members, in Order 1 through 18.
 * Related objects such as links, development lines and the access list appear as handle
 * interfaces, not full objects.
 */
using System.Runtime.Serialization;

using com.ibm.team.repository;

namespace com.ibm.team.process {
	[DataContract(Namespace="com.ibm.team.process")]
	public class ProjectArea
		: ProcessArea, IProjectAreaHandle
	{
		
		/// <summary>
		/// Each record pairs a parent team-area handle with child handles. Together with the tags
		/// below, these records describe the team-area tree.
		/// </summary>
		[DataMember(Name=@"teamAreaHierarchyRecords", Order=1)]
		public TeamAreaHierarchyRecord[] TeamAreaHierarchyRecords { get; set; } 
				
		[DataMember(Name=@"teamAreaHierarchyTags", Order=2)]
		public TeamAreaHierarchyTag[] TeamAreaHierarchyTags { get; set; } 
				
		/// <summary>
		/// The process definition is held only as a handle.
		/// </summary>
		[DataMember(Name=@"processDefinition", Order=3)]
		public IProcessDefinitionHandle ProcessDefinition { get; set; } 
				
		[DataMember(Name=@"isInitialized", Order=4)]
		public bool IsInitialized { get; set; } 
				
		[DataMember(Name=@"internalDevelopmentLines", Order=5)]
		public IDevelopmentLineHandle[] InternalDevelopmentLines { get; set; } 
				
		[DataMember(Name=@"internalIterationTypes", Order=6)]
		public IIterationTypeHandle[] InternalIterationTypes { get; set; } 
				
		/// <summary>
		/// InternalPublic, InternalVisibleToMembers and InternalVisibleToAccessList are three
		/// independent flags. Nothing here enforces any particular combination of them.
		/// </summary>
		[DataMember(Name=@"internalPublic", Order=7)]
		public bool InternalPublic { get; set; } 
				
		/// <summary>
		/// ReadAccessList lists contributor handles and points back to this project area, so the
		/// two objects reference each other by handle.
		/// </summary>
		[DataMember(Name=@"readAccessList", Order=8)]
		public IReadAccessListHandle ReadAccessList { get; set; } 
				
		[DataMember(Name=@"internalVisibleToMembers", Order=9)]
		public bool InternalVisibleToMembers { get; set; } 
				
		[DataMember(Name=@"internalVisibleToAccessList", Order=10)]
		public bool InternalVisibleToAccessList { get; set; } 
				
		/// <summary>
		/// This single project development line is separate from the InternalDevelopmentLines
		/// array. Nothing here checks that it appears in that array.
		/// </summary>
		[DataMember(Name=@"internalProjectDevelopmentLine", Order=11)]
		public IDevelopmentLineHandle InternalProjectDevelopmentLine { get; set; } 
				
		/// <summary>
		/// ProjectLink implements IProjectLinkHandle, so full link objects as well as plain handles
		/// fit this array.
		/// </summary>
		[DataMember(Name=@"internalProjectLinks", Order=12)]
		public IProjectLinkHandle[] InternalProjectLinks { get; set; } 
				
		[DataMember(Name=@"owningApplicationKey", Order=13)]
		public string OwningApplicationKey { get; set; } 
				
		/// <summary>
		/// The provider handle and the InternalIsProcessProvider flag are set independently.
		/// Nothing here keeps them consistent.
		/// </summary>
		[DataMember(Name=@"internalProcessProvider", Order=14)]
		public IProjectAreaHandle InternalProcessProvider { get; set; } 
				
		[DataMember(Name=@"internalIsProcessProvider", Order=15)]
		public bool InternalIsProcessProvider { get; set; } 
				
		/// <summary>
		/// Each consumer entry carries only a cache URL string.
		/// </summary>
		[DataMember(Name=@"internalRemoteProcessConsumers", Order=16)]
		public RemoteProcessConsumerEntry[] InternalRemoteProcessConsumers { get; set; } 
				
		/// <summary>
		/// The remote provider is given both as a URL string and as a cache item handle, and the
		/// two are not tied together here.
		/// </summary>
		[DataMember(Name=@"internalRemoteProcessProviderUrl", Order=17)]
		public string InternalRemoteProcessProviderUrl { get; set; } 
				
		[DataMember(Name=@"internalRemoteProcessProvider", Order=18)]
		public IProcessProviderCacheItemHandle InternalRemoteProcessProvider { get; set; } 
				
	}
}
