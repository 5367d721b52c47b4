/*
 * Reuses the whole component unlock flow, but binds the hierarchy command and sets
 * unlockComponentHierarchy in the request to true.
 */
using System.Windows.Controls;
using com.ibm.team.scm.ui.commands;

namespace com.ibm.team.scm.ui.handlers
{
	public class UnlockComponentHierarchyCommandHandler : UnlockComponentCommandHandler
	{
		public UnlockComponentHierarchyCommandHandler( TreeView parentUI ) : base( parentUI, SCMUILibraryCommands.UnlockComponentHierarchy )
		{
		}

		protected override bool IsUnlockHierarchy()
		{
			return true;
		}

        public override string ActionTitle
		{
			get { return SCMUIConstants.UNLOCK_COMPONENT_HIERARCHY_ACTION_NAME; }
		}
	}
}
