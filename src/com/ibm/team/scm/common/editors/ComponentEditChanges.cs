/*
 * Gathers the pending edits to a set of components as separate lists: baselined components to add,
 * components to delete, renamed components, components added from another workspace, owner
 * changes, and new component names or ids as strings. Each list is created with the instance and
 * exposed through a getter-only property, so callers fill the same list in place rather than
 * replacing it. ComponentOwnerChange records one owner change. It holds the old owner id and the
 * new owner, which can be a contributor, a team area or a project area.
 */
using System.Collections.Generic;
using com.ibm.team.process.common;
using com.ibm.team.vs.@internal.service.dto;

namespace com.ibm.team.scm.common.editors {
	
	/// <summary>
	/// A class mimicking the java class ComponentEditChanges, to the extent neccesary for
	/// implementing stream contents change processing.
	/// </summary>
	public class ComponentEditChanges {
		
		private List<BaselinedComponent> baselinedComponentsToBeAdded = new List<BaselinedComponent>();
		private List<ComponentWorkingCopy> componentsToBeDeleted = new List<ComponentWorkingCopy>();
		private List<ComponentWorkingCopy> renamedComponents = new List<ComponentWorkingCopy>();
		private List<ComponentWorkingCopy> componentsToBeAddedFromAnotherWorkspace = new List<ComponentWorkingCopy>();
		
		private List<ComponentOwnerChange> componentsThatChangedOwner = new List<ComponentOwnerChange>();
		private List<string> newComponents = new List<string>();
		/// <summary>
		/// Defaults to true, so a new instance counts as hierarchical unless a caller sets it to
		/// false.
		/// </summary>
		private bool hierarchicalOperation = true;
		
		public ComponentEditChanges() {
			// This flag is not derived from the lists. Code that adds to a list must also set it,
			// or the instance reads as having no changes.
			ComponentChangesPresent = false;
		}
		
		/// <summary>
		/// Returns the live list, not a copy. Edits made through it change this object's state.
		/// </summary>
		public List<BaselinedComponent> BaselinedComponentsToBeAdded {
			get {
				return baselinedComponentsToBeAdded;
			}
		}

		public List<ComponentWorkingCopy> ComponentsToBeDeleted {
			get {
				return componentsToBeDeleted;
			}
		}

		public List<ComponentWorkingCopy> RenamedComponents {
			get {
				return renamedComponents;
			}
		}

		public List<ComponentWorkingCopy> ComponentsToBeAddedFromAnotherWorkspace {
			get {
				return componentsToBeAddedFromAnotherWorkspace;
			}
		}

		public List<ComponentOwnerChange> ComponentsThatChangedOwner {
			get {
				return componentsThatChangedOwner;
			}
		}

		public List<string> NewComponents {
			get {
				return newComponents;
			}
		}

		public bool ComponentChangesPresent { get; set; }

		public bool HierarchicalOperation {
			get{
				return hierarchicalOperation;
			}
			set{
				this.hierarchicalOperation = value;
			}
		}

	}

	/// <summary>
	/// This class simply mimics the java class ComponentOwnerChange
	/// </summary>
	public class ComponentOwnerChange {

		public ComponentWorkingCopy Component { get; set; }
		public string OldOwnerId { get; set; }
		public ContributorDTO OwningContributor { get; set; }
		public TeamAreaWorkingCopy OwningTeamArea { get; set; }
		public ProjectAreaWorkingCopy OwningProjectArea { get; set; }
	}
	
}
