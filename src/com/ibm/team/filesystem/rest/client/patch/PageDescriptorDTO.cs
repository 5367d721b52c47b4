/*
 * Locates one page of results by repository URI, workspace and component ids, a maximum page size,
 * a start index and a total size, plus a sync time. It rides along with AcceptQueueDTO so a caller
 * can ask for neighbouring pages.
 */
using System.Runtime.Serialization;

namespace com.ibm.team.filesystem.rest.client.patch
{
	[DataContractAttribute(Namespace = "com.ibm.team.filesystem.rest.client.patch")]
	public class PageDescriptorDTO : com.ibm.team.repository.dtos.Value
	{
		[DataMemberAttribute(Name = "repositoryURI", Order = 1)]
		public string RepositoryURI { get; set; }
	
		[DataMemberAttribute(Name = "workspaceID", Order = 2)]
		public string WorkspaceID { get; set; }
	
		[DataMemberAttribute(Name = "componentID", Order = 3)]
		public string ComponentID { get; set; }
	
		/// <summary>
		/// MaxPageSize is an int, while StartIndex, TotalSize and SyncTime are long, so only the
		/// page size is bound to the 32-bit range.
		/// </summary>
		[DataMemberAttribute(Name = "maxPageSize", Order = 4)]
		public int MaxPageSize { get; set; }
	
		[DataMemberAttribute(Name = "startIndex", Order = 5)]
		public long StartIndex { get; set; }
	
		[DataMemberAttribute(Name = "totalSize", Order = 6)]
		public long TotalSize { get; set; }
	
		[DataMemberAttribute(Name = "syncTime", Order = 7)]
		public long SyncTime { get; set; }
	}
}
