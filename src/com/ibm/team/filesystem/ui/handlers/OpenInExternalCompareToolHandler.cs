/*
 * Specializes the compare-editor handler so that it opens comparisons in the external compare
 * tool. It can be built for either a pending-changes control or a change set control. Both
 * constructors turn on the inherited useExternalEditor flag. GetContributedMenuItem builds a
 * context-menu entry whose command and header depend on which kind of control the handler holds.
 */
using System.Windows;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.filesystem.ui.usercontrols;
using clientOperations = com.ibm.team.filesystem.client.operations;
using FilesystemUILibraryResources = com.ibm.team.filesystem.ui.resources.FilesystemUILibraryResources;

namespace com.ibm.team.filesystem.ui.handlers
{
    public class OpenInExternalCompareToolHandler : OpenInCompareEditorHandler
    {
        public OpenInExternalCompareToolHandler(AbstractPendingChangesControl parentControl)
            : base(parentControl, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.OpenInExternalCompareToolCommand)
        {
            // The flag is the inherited field and is set after the base constructor has run.
            this.useExternalEditor = true;
        }

        public OpenInExternalCompareToolHandler(ChangeSetBaseControl parentControl)
            : base(parentControl, commands.ChangeSetExplorerCommands.OpenInExternalCompareTool)
        {
            this.useExternalEditor = true;
        }

        public override string ActionTitle
        {
            get { return FilesystemUILibraryResources.OpenInExternalCompareTool_Title; }
        }

        protected override string ErrorMessage
        {
            get { return FilesystemUILibraryResources.OpenInExternalCompareTool_Failed; }
        }

        /// <summary>
        /// Returns a group, relevance and menu item description.
        /// </summary>
        public override ContributedMenuItem GetContributedMenuItem()
        {
            ContributedMenuItem item = new ContributedMenuItem();
            // control is the inherited field. Any control that is not a pending-changes control
            // gets the change set explorer command and its resource header.
            if(control is AbstractPendingChangesControl)
            {
                item.Command = FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.OpenInExternalCompareToolCommand;
                item.Header = FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.OpenInExternalCompareToolCommand.Text;
            }
            else
            {
                item.Command = commands.ChangeSetExplorerCommands.OpenInExternalCompareTool;
                item.Header = FilesystemUILibraryResources.OpenInExternalCompareToolCommand;
            }
            // special handling of external compare
            if (clientOperations.OpenCompareEditor.Options.UseExternalEditor)
            {
                item.FontWeight = FontWeights.Bold;
            }
            // Adding this handler's binding to the entry links the menu command to this handler.
            item.CommandBindings.Add(Binding);

            item.MenuGroup = MenuGroup.ITEM_ACTION;
            // Relevance 8 within the ITEM_ACTION group sets where this entry sits among the other
            // item actions.
            item.Relevance = 8;


            return item;
        }

    }
}
