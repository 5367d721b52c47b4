/*
 * Reuses the component lock command with the LockComponentHierarchy command, its own action title,
 * and an IsLockHierarchy override of true that sets lockComponentHierarchy in the request.
 */
using System.Windows.Controls;

namespace com.ibm.team.scm.ui.handlers
{
    public class LockComponentHierarchyCommandHandler : LockComponentCommandHandler
    {
        public LockComponentHierarchyCommandHandler(TreeView parentUI)
            : base(parentUI, com.ibm.team.scm.ui.commands.SCMUILibraryCommands.LockComponentHierarchy)
        { }

        protected override bool IsLockHierarchy()
        {
            return true;
        }

        public override string ActionTitle
        {
            get
            {
                return SCMUIConstants.LOCK_COMPONENT_HIERARCHY_ACTION_NAME;
            }
        }
    }
}
