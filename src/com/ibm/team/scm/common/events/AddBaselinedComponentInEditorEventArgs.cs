/*
 * Carries the data for adding or replacing a baselined component in an editor. The constructor
 * builds one BaselinedComponent from the given baseline, component id and name. It copies the
 * elements of the optional add and replace lists into lists owned by the event args. The replace,
 * add-and-replace and hierarchical flags and the events key are stored as given for the receiving
 * operation to read.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.filesystem.rest.client.core;

namespace com.ibm.team.scm.common.events {

	/// <summary>
	/// 
	/// This class is an event arg used when replacing a basl with a diff'ent basl in a stream Editor
	/// It is responsible for passing data from the component properties page to the operation in the editor.
	/// 
	/// </summary>
	public class AddBaselinedComponentInEditorEventArgs : EventArgs {

		/// <summary>
		/// The readonly modifier fixes only the list reference. Receivers can still add or remove
		/// elements.
		/// </summary>
		public readonly List<BaselinedComponent> baselinedComponentsToAdd = new List<BaselinedComponent>();
		public readonly List<BaselinedComponent> baselinedComponentsToReplaceAndAdd = new List<BaselinedComponent>();
		public readonly BasicWorkspaceDetails workspace;
		public readonly string repositoryUri;
		public readonly BaselinedComponent baselinedComponent;
		public bool replace;
		public string eventsKey;
		public bool isAddAndReplace;
		public bool isHierarchicalOperation;
		
		public AddBaselinedComponentInEditorEventArgs(string repositoryUri,
		                                              BasicWorkspaceDetails workspace,
		                                              BaselineDTO baseline,
		                                              string componentId,
		                                              string componentName,
		                                              List<BaselinedComponent> toAdd,
		                                              List<BaselinedComponent> toReplace,
		                                              bool replace,
		                                              bool isHierarchialOperation,
		                                              string eventsKey,
		                                              bool isAddAndReplace) {

			this.repositoryUri = repositoryUri;
			this.workspace = workspace;
			// A new BaselinedComponent is built on every construction, even when the add and
			// replace lists already hold entries.
			this.baselinedComponent = new BaselinedComponent(baseline, componentId, componentName);
			this.replace = replace;
			this.eventsKey = eventsKey;
			this.isAddAndReplace = isAddAndReplace;
			isHierarchicalOperation = isHierarchialOperation;
			// A null or empty input leaves the list empty. AddRange copies the references, so
			// later changes to the caller's list do not show here. The BaselinedComponent objects
			// themselves are still shared with the caller.
			if(toAdd != null && toAdd.Count > 0) {
				baselinedComponentsToAdd.AddRange(toAdd);
			}
			if(toReplace != null && toReplace.Count > 0) {
				baselinedComponentsToReplaceAndAdd.AddRange(toReplace);
			}
		}
	}
}
