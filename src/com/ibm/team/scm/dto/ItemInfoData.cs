/*
 * Locates one versionable through workspace, component and item handles, and adds a path string.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.scm.dto
{
	[DataContract(Namespace = "com.ibm.team.scm.dto")]
	public class ItemInfoData : com.ibm.team.repository.dtos.Value
	{
		[DataMember(Name = "workspace", Order = 1)]
		public IWorkspaceHandle Workspace
		{
			get;
			set;
		}

		[DataMember(Name = "component", Order = 2)]
		public IComponentHandle Component
		{
			get;
			set;
		}

		[DataMember(Name = "versionable", Order = 3)]
		public IVersionableHandle Versionable
		{
			get;
			set;
		}

		/// <summary>
		/// The path is stored as given; nothing here ties it to the handles above or normalizes its
		/// separators.
		/// </summary>
		[DataMember(Name = "path", Order = 4)]
		public string Path
		{
			get;
			set;
		}
	}
}
