/*
 * Carries a request to change a component's owner from the UI to the owner-change operation. It
 * records the old and new owner ids, the new owner's name, whether the new owner is a contributor,
 * and a project area for the new owner. The shorter constructor forwards to the longer one with
 * the editor-context flag set to false. The repository and component fields are readonly, while
 * the other fields stay writable after construction.
 */
using System;
using com.ibm.team.process.common;
using com.ibm.team.repository.common;

namespace com.ibm.team.scm.common.events {

	/// <summary>
	/// 
	/// This class is an event arg used for the ChangeComponentOwnerOperation class.
	/// It is responsible for passing data from the menu/context menu to the actual operation.
	/// 
	/// </summary>
	public class ChangeComponentOwnerOperationEventArgs : EventArgs {
		public readonly ITeamRepository repository;
		public readonly ComponentWorkingCopy component;
		public string oldOwnerId;
		public string newOwnerId;
		public string newOwnerName;
		public bool isNewOwnerAContributor;
		public bool optionalEditorContext;
		public string projectAreaForNewOwner;
		
		/// <summary>
		/// This overload suits callers outside an editor: it chains to the full constructor with
		/// editorContext false.
		/// </summary>
		public ChangeComponentOwnerOperationEventArgs(
			ITeamRepository repository,
			ComponentWorkingCopy component,
			string oldOwnerId,
			string newOwnerId,
			string newOwnerName,
			bool isContributor,
			string projectAreaForNewOwner)
			: this(repository, component, oldOwnerId, newOwnerId, newOwnerName, isContributor, projectAreaForNewOwner, false) {
		}
		
		public ChangeComponentOwnerOperationEventArgs(
			ITeamRepository repository,
			ComponentWorkingCopy component,
			string oldOwnerId,
			string newOwnerId,
			string newOwnerName,
			bool isContributor,
			string projectAreaForNewOwner,
			bool editorContext) {
			
			this.repository = repository;
			this.component = component;
			this.oldOwnerId = oldOwnerId;
			this.newOwnerId = newOwnerId;
			this.newOwnerName = newOwnerName;
			this.isNewOwnerAContributor = isContributor;
			// Stored as given with no checks, so it can be null.
			this.projectAreaForNewOwner = projectAreaForNewOwner;
			this.optionalEditorContext = editorContext;
		}
	}
}
