namespace com.ibm.team.scm.common {


using ITeamRepository = com.ibm.team.repository.common.ITeamRepository;
using System.Collections.Generic;

	/// <p>This interface represents a component view and layout in the context of a workspace.</p>
	/// <p>The component set is organized in a hierarchical manner so that each component
	/// knows its subcomponents as well as the path to its parent.<p>
	/// <p>Provisions are included to inspect the validity of the hierarchical layout in
	/// order to method disruptions and circular references. Certain components include
	/// additional information about their specific role in the workspace, such as whether
	/// it is offline or whether it has been marked as reserved by a build script.</p>
	public interface IHierarchicalComponentWorkingCopy : IHierarchicalWorkingCopy {

		/// <p>Returns the name of the component within the context of the workspace.
		/// If the component is not defined in the workspace, an empty stirng is returned.</p>
		/// @return the name of the component within the current workspace
		string Name {get;}

		/// <p>Returns the displayable name of the component within the context of the workspace.
		/// The display name is Component.Name(Component.Workspace).</p>
		/// @return the name of the component within the current workspace
		string DisplayName {get;}

		/// <p>Returns the unique itemId of the component in this workspace.
		/// The itemId can change if the component has been removed and added to the workspace
		/// and in a sticky configuration one of the component versions is different.</p>
		/// @return the unique itemId of the component
		string ItemId {get;}


		/// <p>Returns the repository to which this working copy belongs to.</p>
		/// @return the repository
		ITeamRepository Repository {get;}


		/// <p>Returns the parent workspace to which this working copy belongs to.</p>
		/// @return the parent workspace
		Workspace Parent { get;}

		/// <p>Indicates whether this component has subcomponents. This is the case for
		/// all component that include other components.
		/// @return true if this component has subcomponents, false otherwise.
		bool HasSubcomponents {get;}

		
		/// Please note: NO PERMISSION CHECK is performed in this method !!!
		/// <p>Returns the subcomponents that are included by this working copy.
		/// If this component has no subcomponents, a zero length array is returned.</p>
		/// <p>Please note that the array may be empty if the
		/// permissions of this workspace require the method caller
		/// to be a team member in order to see the components (unusual !)</p>
		/// @return the subcomponents of this component, which may be empty
		List<IHierarchicalComponentWorkingCopy> Subcomponents {get;}

		
		/// <p>Returns the parent component of this one or null if this is the
		/// top component of the overall configuration.</p>
		IHierarchicalComponentWorkingCopy ParentComponent {get;set;}

		/// <p>Indicates whether this subcomponent is part of a cycle and therefore
		/// not navigatable. When refreshing the workspace cycles are not followed.
		/// @return true if this subcomponents belongs to a cycle in the branch
		bool BranchContainsCycles {get;}
		
		/// <summary>
		/// Reports whether this component can be reached. The Subcomponents notes say permissions
		/// may hide components from callers who are not team members.
		/// </summary>
		bool IsAccessible {get;}

		/// <p>Indicates whether this subcomponent is part of a cycle and therefore
		/// not navigatable. When refreshing the workspace cycles are not followed.
		/// @return true if this subcomponents belongs to a cycle in the branch
		bool InCycle {get;}

	/// <summary>
		/// Indicates
		/// whether this component is included in the workspace at this time. This value will
		/// change in between refersh activities. It may take view with a component is
		/// removed from the workspace.
		/// </summary>
		/// <returns> true if the component is in the workspace, false otherwise </returns>
		bool InWorkspace {get;}


		/// <summary>
		/// Returns an array of strings that depict ancestors in the component hierarchy.
		/// Top level components will yield an empty array.
		/// Components on the second level will have one element, the name of the parent.
		/// Components 'n' levels deep will return an array of 'n' names characterizing
		/// the parents in the order from the top level parent first to the direct parent.
		/// </summary>
		/// <returns> a path to the parents of this node in the workspace component hierarchy </returns>
		string[] AncestorPath {get;}
	}
}
