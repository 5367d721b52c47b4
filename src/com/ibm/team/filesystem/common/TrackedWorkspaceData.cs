/*
 * Carries one workspace that a sandbox tracks: the sandbox name, the repository URI and the
 * workspace id, which the history manager joins as "uri:id".
 */
using com.ibm.team.foundation.core.wrappers;
using System;

namespace com.ibm.team.filesystem.common
{
	public class TrackedWorkspaceData
	{
		public string Sandbox { get; set; }
		public string RepositoryURI { get; set; }
		public string WorkspaceId { get; set; }

		public TrackedWorkspaceData(String sandbox, String repositoryURI, String workspaceId)
		{
			this.Sandbox = sandbox;
			this.RepositoryURI = repositoryURI;
			this.WorkspaceId = workspaceId;
		}
	}

}
