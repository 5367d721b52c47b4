/*
 * Carries a component operation request as one of three forms, chosen by the constructor overload.
 * The forms are a list of working copies, a list of hierarchical working copies, or a list of
 * component ids. IdsOnly is set to true only by the id constructors, so receivers can use it to
 * pick which list to read. The plain and id lists start empty. A non-null caller list replaces
 * them as the same instance, not a copy, so later edits by the caller are visible here.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.repository.common;

namespace com.ibm.team.scm.common.events {

	/// <summary>
	/// 
	/// This class is an event arg used for the ComponentOperation class.
	/// It is responsible for passing data from the menu/context menu to the actual operation.
	/// 
	/// </summary>
	public class ComponentOperationEventArgs : EventArgs {

		public readonly List<ComponentWorkingCopy> components = new List<ComponentWorkingCopy>();
		public readonly List<string> componentIds = new List<string>();
		
		public readonly Workspace workspace;
		public readonly ITeamRepository repository;
		/// <summary>
		/// This is assigned only by the hierarchical constructor and is null after every other
		/// overload.
		/// </summary>
		public readonly List<IHierarchicalComponentWorkingCopy> componentsWithHierarchy;
		public bool IdsOnly;
		public bool optionalEditorContext;
		
		public ComponentOperationEventArgs(ITeamRepository repository, Workspace workspace, List<ComponentWorkingCopy> components)
			: this(repository, workspace, components, false) {
		}
		
		/// <summary>
		/// This overload leaves components and componentIds empty and IdsOnly false. Receivers must
		/// check componentsWithHierarchy to see this form.
		/// </summary>
		public ComponentOperationEventArgs(ITeamRepository repository, Workspace workspace, List<IHierarchicalComponentWorkingCopy> hComponents) {
			this.repository = repository;
			this.workspace = workspace;
			this.optionalEditorContext = false;
			this.componentsWithHierarchy = hComponents;
		}

		public ComponentOperationEventArgs(ITeamRepository repository, Workspace workspace, List<ComponentWorkingCopy> components, bool editorContext) {
			this.repository = repository;
			this.workspace = workspace;
			// A null argument keeps the empty default list, so receivers never see a null
			// components list from this overload.
			if(components!=null) {
				this.components = components;
			}
			this.optionalEditorContext = editorContext;
		}

		public ComponentOperationEventArgs(ITeamRepository repository, Workspace workspace, List<string> componentIds)
			: this(repository, workspace, componentIds, false) {
		}
		
		public ComponentOperationEventArgs(ITeamRepository repository, Workspace workspace, List<string> componentIds, bool editorContext) {
			this.repository = repository;
			// This is set to true even when componentIds is null. In that case the receiver gets
			// IdsOnly with an empty id list.
			this.IdsOnly = true;
			this.workspace = workspace;
			if(componentIds!=null){
				this.componentIds = componentIds;
			}
			this.optionalEditorContext = editorContext;
		}
	}
}
