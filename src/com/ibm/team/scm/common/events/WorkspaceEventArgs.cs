using System;

using com.ibm.team.scm.common;
using com.ibm.team.process.common;
using com.ibm.team.repository.common;

namespace com.ibm.team.scm.common.events {

	/// <summary>
	/// The following classes are used when we receive workspace/stream events from the Ecore
	/// object model.  Each event we handle is broken down into cases.  We perform some processing 
	/// on the object and then pass the proper event args to core for the follow-up actions.  
	/// </summary>
	
	public class WorkspaceRepositoryEventArgs : EventArgs {
		public readonly ITeamRepository repository;
		
		public WorkspaceRepositoryEventArgs(ITeamRepository repository) {
			this.repository = repository;
		}
	}
	
	/// <summary>
	/// The previous owner is kept so handlers can compare with the workspace's current owner.
	/// </summary>
	public class WorkspaceOwnerChangedEventArgs : EventArgs {
		public readonly WorkspaceWorkingCopy workspace;
		public readonly ContributorWorkingCopy oldContributor;
		
		public WorkspaceOwnerChangedEventArgs(WorkspaceWorkingCopy workspace, ContributorWorkingCopy oldContributor) {
			this.workspace = workspace;
			this.oldContributor = oldContributor;
		}
	}
	
	public class StreamOwnerChangedEventArgs : EventArgs {
		public readonly StreamWorkingCopy stream;
		/// <summary>
		/// The old project area is writable, unlike the stream.
		/// </summary>
		public ProjectAreaWorkingCopy oldProjectArea;
		
		public StreamOwnerChangedEventArgs(StreamWorkingCopy stream, ProjectAreaWorkingCopy oldProjectArea) {
			this.stream = stream;
			this.oldProjectArea = oldProjectArea;
		}
	}
}
