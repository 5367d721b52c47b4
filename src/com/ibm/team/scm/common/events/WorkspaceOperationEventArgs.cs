using System;
using System.Collections.Generic;

namespace com.ibm.team.scm.common.events {

	/// <summary>
	/// Event arg of the workspace events of the ScmEventMediator: the workspace the event is about,
	/// and for a created workspace the components it was created with.
	/// </summary>
	public class WorkspaceOperationEventArgs : EventArgs {

		public readonly WorkspaceWorkingCopy workspace;

		/// <summary>
		/// Null unless the event names the components.
		/// </summary>
		public readonly List<ComponentWorkingCopy> components;

		public WorkspaceOperationEventArgs(WorkspaceWorkingCopy workspace)
			: this(workspace, null) {
		}

		public WorkspaceOperationEventArgs(WorkspaceWorkingCopy workspace, List<ComponentWorkingCopy> components) {
			this.workspace = workspace;
			this.components = components;
		}
	}
}
