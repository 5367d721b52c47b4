/*
 * Creates a new change set for the component items selected in a pending-changes control.
 * CreateOperation drops every item that is not a component and returns null when nothing is
 * selected or no component remains. Otherwise it builds a CreateChangeSetOperation over the list
 * with no prompts. Enabling and the menu entry follow the same rules as the baseline handler, with
 * Relevance 9.
 */
using System;
using System.Collections.Generic;

using System.Windows;
using System.Windows.Input;

using com.ibm.team.filesystem.client.operations;

using com.ibm.team.filesystem.ui.resources;

using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.wpf;

namespace com.ibm.team.filesystem.ui.handlers
{
    public class NewChangeSetHandler : OperationCommandHandler, IMenuItemProvider
    {
        /// <summary>
        /// Binds to NewChangeSetCommand and keeps the control so that each invocation reads the
        /// selection at that time.
        /// </summary>
        public NewChangeSetHandler(AbstractPendingChangesControl control)
            : base(control, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.NewChangeSetCommand)
        {
            this.control = control;
        }

        public override String ActionTitle
        {
            get { return FilesystemUILibraryResources.NewChangeSetTitle; }
        }

        protected override String ErrorMessage
        {
            get { return FilesystemUILibraryResources.ProblemCreatingChangeSet; }
        }

        public com.ibm.team.foundation.ui.registry.ContributedMenuItem GetContributedMenuItem()
        {
            return new com.ibm.team.foundation.ui.registry.ContributedMenuItem()
            {
                Command = FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.NewChangeSetCommand,
                Header = FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.NewChangeSetCommand.Text,
                Icon = FilesystemImageCollection.GetImage("images\\create_change.gif"),
                CommandBindings = { base.Binding },
                MenuGroup = com.ibm.team.foundation.ui.registry.MenuGroup.NORMAL,
                Relevance = 9,
            };
        }

        protected override AbstractOperation CreateOperation(Object sender, ExecutedRoutedEventArgs ea)
        {
            List<PCTreeItem> selectedItems = control.GetSelectedItems();
            if (selectedItems == null || selectedItems.Count == 0)
            {
                return null;
            }

            List<ComponentArtifact> componentArtifactList = new List<ComponentArtifact>();
            foreach (PCTreeItem item in selectedItems)
            {
                // Only component rows become artifacts; other selected item types are ignored.
                if (item.Type == PCTreeItemType.COMPONENT)
                {
                    componentArtifactList.Add(item.ToArtifact() as ComponentArtifact);
                }
            }

            if (componentArtifactList.Count == 0)
            {
                return null;
            }

            // Every selected component goes into a single operation, so selecting three components
            // passes a list of three.
            return new CreateChangeSetOperation(componentArtifactList);
        }

        /// <summary>
        /// Requires a non-empty selection whose components are not reported as non-local.
        /// </summary>
        protected override Boolean EvaluateCanExecute(Object sender, CanExecuteRoutedEventArgs args)
        {
            List<PCTreeItem> items = control.GetSelectedItems();
            if (items == null || items.Count == 0)
            {
                return false;
            }
            if (TreeItemsUtil.AreComponentsNotLocal(items))
            {
                return false;
            }

            return true;
        }

        private readonly AbstractPendingChangesControl control;
    }
}
