/*
 * Pairs a workspace working copy with a list of component working copies; both are set once in the
 * constructor, cannot be reassigned from outside, and the list is kept as the reference passed in.
 */
using com.ibm.team.scm.common;
using System.Collections.Generic;

namespace com.ibm.team.scm.ui.wizards.newrepositoryworkspace
{
    internal class WorkspaceWithComponents
    {
        internal WorkspaceWorkingCopy Workspace { get; private set; }
        internal List<ComponentWorkingCopy> Components { get; private set; }

        internal WorkspaceWithComponents(WorkspaceWorkingCopy workspace, List<ComponentWorkingCopy> components)
        {
            this.Workspace = workspace;
            this.Components = components;
        }
    }
}
