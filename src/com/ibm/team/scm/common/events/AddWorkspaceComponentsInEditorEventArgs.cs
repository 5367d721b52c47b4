using System;
using System.Collections.Generic;
using com.ibm.team.repository.common;

namespace com.ibm.team.scm.common.events {

	/// <summary>
	/// 
	/// This class is an event arg used by the addWorkspaceComponentsToEditor to replace and add workspace comps to editor.
	/// It is responsible for passing data from Adding a component from a workspace to the editor.
	/// 
	/// </summary>
	public class AddWorkspaceComponentsInEditorEventArgs : EventArgs {

		public readonly BasicWorkspaceDetails workspace;
		public readonly ITeamRepository repository;
		public List<ComponentWorkingCopy> selectedComponents = new List<ComponentWorkingCopy>();
		public List<ComponentWorkingCopy> componentsToAdd = new List<ComponentWorkingCopy>();
		public List<ComponentWorkingCopy> componentsToReplaceAndAdd = new List<ComponentWorkingCopy>();
		public readonly BasicWorkspaceDetails seedWorkspace;
		public string eventsKey;
		public bool replace;
		public bool isAddAndReplace;
		public bool isHierarchicalOperation;

		public AddWorkspaceComponentsInEditorEventArgs(
			ITeamRepository repository,
			BasicWorkspaceDetails workspace,
			BasicWorkspaceDetails seedWorkspace,
			List<ComponentWorkingCopy> components,
			List<ComponentWorkingCopy> componentsToAdd,
			List<ComponentWorkingCopy> componentsToReplaceAndAdd,
			bool replace,
			bool isHierarchialOperation,
			string eventsKey,
			bool addAndReplace) {

			this.repository = repository;
			this.workspace = workspace;
			this.seedWorkspace = seedWorkspace;
			// All three input lists must not be null, since Count is read before copying; empty
			// lists leave the fields empty.
			if(components.Count != 0) {
				selectedComponents.AddRange(components);
			}
			if(componentsToAdd.Count != 0) {
				this.componentsToAdd.AddRange(componentsToAdd);
			}
			if(componentsToReplaceAndAdd.Count != 0) {
				this.componentsToReplaceAndAdd.AddRange(componentsToReplaceAndAdd);
			}
			this.replace = replace;
			isHierarchicalOperation = isHierarchialOperation;
			this.eventsKey = eventsKey;
			this.isAddAndReplace = addAndReplace;
		}
	}
}
