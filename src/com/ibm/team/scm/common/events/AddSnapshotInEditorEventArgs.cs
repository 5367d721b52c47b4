using System;
using System.Collections.Generic;
using com.ibm.team.repository.common;

namespace com.ibm.team.scm.common.events {

	/// <summary>
	/// 
	/// This class is an event arg used for add a snapshot to the editor.
	/// It is responsible for passing data from the "Other Components use this Snapshot" page.
	/// to the operation calling addSnapshotToEditor.
	/// 
	/// </summary>
	public class AddSnapshotInEditorEventArgs : EventArgs {

		public readonly List<BaselinedComponent> baselinedComponents = new List<BaselinedComponent>();
		public readonly List<BaselinedComponent> baselinedComponentsToReplaceAndAdd = new List<BaselinedComponent>();
		public readonly BasicWorkspaceDetails workspace;
		public readonly ITeamRepository repository;
		public string eventsKey;
		public bool replace;
		/// <summary>
		/// The initial true is always overwritten by the constructor argument.
		/// </summary>
		public bool isHierarchicalOperation = true;
		
		public AddSnapshotInEditorEventArgs(
			ITeamRepository repository,
			BasicWorkspaceDetails workspace,
			List<BaselinedComponent> components,
			List<BaselinedComponent> toReplaceAndAdd,
			bool replace,
			bool isHierarchicalOperation,
			string eventsKey) {

			this.repository = repository;
			this.workspace = workspace;
			// Components and toReplaceAndAdd must not be null; AddRange and the Count check would
			// throw.
			baselinedComponents.AddRange(components);
			if(toReplaceAndAdd.Count > 0){
				baselinedComponentsToReplaceAndAdd.AddRange(toReplaceAndAdd);
			}
			this.eventsKey = eventsKey;
			this.replace = replace;
			this.isHierarchicalOperation = isHierarchicalOperation;
		}
	}
}
