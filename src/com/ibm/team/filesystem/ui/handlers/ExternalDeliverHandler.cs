/*
 * Delivers the change sets chosen among the given pending-changes tree items, using the deliver
 * command and the base handler's checks. CreateOperation first asks for confirmation when any
 * change set has no comment, then runs the pre-deliver check. It then builds a DeliverOperation
 * with empty workspace, component and baseline lists, so only the selected change sets are handed
 * to it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.foundation.core.operations;



namespace com.ibm.team.filesystem.ui.handlers
{
    public class ExternalDeliverHandler : GenericPCDeliverHandler
    {
        private readonly List<PCTreeItem> treeitems = null;

        public ExternalDeliverHandler(AbstractPendingChangesControl control, List<PCTreeItem> changeSets)
            : base(control, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.DeliverCommand)
        {
            this.treeitems = changeSets;
        }

        protected override AbstractOperation CreateOperation(Object sender, ExecutedRoutedEventArgs ea)
        {
            // Null or empty input yields no operation, so the command does nothing.
            if (treeitems == null || treeitems.Count == 0)
            {
                return null;
            }

            // confirm the deliver if there are any changesets with no comment
            if (TreeItemsUtil.AreThereChangeSetsWithNoComment(treeitems))
            {
                if (!ConfirmChangeSetWithNoComment())
                {
                    return null;
                }
            }

            // run pre-deliver check
            if (!RunPreDeliverCheck(sender, ea, treeitems))
            {
                return null;
            }

            List<ChangeSetArtifact> artifacts = new List<ChangeSetArtifact>();
            // Items of other types are skipped. For example, three tree items of which two are
            // change sets give two artifacts.
            foreach (PCTreeItem item in treeitems)
            {
                if (item.Type == PCTreeItemType.CHANGESET)
                {
                    artifacts.Add(item.ToArtifact() as ChangeSetArtifact);
                }
            }

            return new DeliverOperation(new List<WorkspaceArtifact>(0), new List<ComponentArtifact>(0), new List<BaselineArtifact>(0), artifacts);
        }
    }

}
