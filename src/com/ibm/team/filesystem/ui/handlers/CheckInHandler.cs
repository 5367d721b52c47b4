using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.labels;
using com.ibm.team.foundation.ui.registry;

namespace com.ibm.team.filesystem.ui.handlers
{
    /// <summary>
    /// This class defines the command to check in components.
    /// </summary>
    public class CheckInHandler : CheckInAbstractHandler, IMenuItemProvider
    {
        private readonly AbstractPendingChangesControl control;

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the CheckInHandler class for the specified pending
        /// changes view operation.
        /// </summary>
        /// <returns>A new CheckInHandler instance</returns>
        public CheckInHandler(AbstractPendingChangesControl control)
            : base(control, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.CheckInCommand)
        {
            this.control = control;
        }

        #endregion Constructors

        #region Properties

        public override string ActionTitle
        {
            get
            {
                return FilesystemUILibraryResources.CheckInChanges;
            }
        }

        /// <summary>
        /// Returns the message to display on the error dialog.
        /// </summary>
        protected override string ErrorMessage
        {
             get
             {
                 return FilesystemUILibraryResources.ProblemCheckingInChanges;
             }
        }

        #endregion Properties        
        
        #region Methods
        
        /// <summary>
        /// With one component selected, the menu item gets a submenu: one entry per active outgoing
        /// change set, then a separator, then a new change set entry.
        /// </summary>
        public ContributedMenuItem GetContributedMenuItem()
        {
            ContributedMenuItem menuItem = new ContributedMenuItem();
            menuItem.Command = FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.CheckInCommand;
            menuItem.MenuGroup = MenuGroup.SECOND;
            menuItem.Relevance = 6;
            menuItem.Icon = FilesystemImageCollection.GetImage("images\\checkin_chnge.gif");
            
            // we use an empty list routed command with command bindings
            menuItem.CommandBindings.Add(Binding);

            // add the changesets as children if needed
            List<PCTreeItem> treeitems = control.GetSelectedItems();

            if (treeitems == null || treeitems.Count == 0)
            {
                return menuItem;
            }

            // Exactly one component is needed; with zero or several, no submenu is built.
            List<ComponentSyncDTO> components = PCTreeItem.FindHandleOfType<ComponentSyncDTO>(treeitems);
            ComponentSyncDTO single = components.Count == 1 ? components[0] : null;

            // if it is one selection, check if it is flow or outgoing
            if (single != null)
            {
                // definitely in flow for some outgoing changeset
                if (single.OutgoingChangeSetsAfterBasis != null)
                {
                    foreach (ChangeSetSyncDTO changeSet in single.OutgoingChangeSetsAfterBasis)
                    {
                        if (changeSet.IsActive)
                        {
                            MenuItem cs = new MenuItem();
                            cs.Command = FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.CheckInCommand;
                            // The change set becomes the command parameter that CreateOperation
                            // reads as the check-in target.
                            cs.CommandParameter = changeSet;
                            cs.Icon = FilesystemImageCollection.GetImage("images\\change_obj.gif");

                            string name = string.Empty;
                            // Label rules: work item label plus comment when both exist, either
                            // one alone, or the no-comment text when neither does. Only the first
                            // work item is used.
                            if (!string.IsNullOrEmpty(changeSet.ChangeSetComment))
                            {
                                name = LabelUtil.TruncateToSingleLine(changeSet.ChangeSetComment);
                            }

                            // not using filter because we do not know what was handled before
                            if (changeSet.WorkItems != null && changeSet.WorkItems.Length > 0)
                            {
                                WorkItemSyncDTO wi = changeSet.WorkItems[0];
                                if (!name.Equals(string.Empty))
                                {
                                    name= string.Format(FilesystemUILibraryResources.ChangeSetDisplayName, wi.Label, name);
                                }
                                else
                                {
                                    name = wi.Label;
                                }

                            }

							else if (name.Equals(string.Empty))
							{
                                name = FilesystemUILibraryResources.NoComment;
							}

                            cs.Header = LabelUtil.PreserveAcceleratorCharacter(name);

                            menuItem.Items.Add(cs);
                        }
                    }
                    // The separator is added only when at least one change set entry was added
                    // before it.
                    if (menuItem.Items.Count > 0)
                    {
                        Separator sep = new Separator();
                        sep.HorizontalAlignment = HorizontalAlignment.Stretch;
                        menuItem.Items.Add(sep);
                    }
                }

                // always offer the new changeset option as well
                MenuItem newCS = new MenuItem();
                newCS.Header = FilesystemUILibraryResources.NewChangeSetTitle;
                newCS.Command = FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.CheckInCommand;
                newCS.Icon = FilesystemImageCollection.GetImage("images\\new_changeset_etool.gif");
                // A null parameter means CreateOperation builds the artifact for a new change set.
                newCS.CommandParameter = null;
                menuItem.Items.Add(newCS);
            }

            return menuItem;
        }

        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            List<PCTreeItem> treeitems = control.GetSelectedItems();

            // If no selected pending changes, return null
            if (treeitems == null || treeitems.Count == 0)
            {
                return null;
            }

            ChangeSetSyncDTO changeSet = ea.Parameter as ChangeSetSyncDTO;
            // The last argument is true only when no change set was chosen, meaning the check-in
            // goes to a new change set.
            CheckInArtifact artifact = TreeItemsToArtifactsUtil.TreeItemToCheckInArtifact(treeitems, changeSet, changeSet == null);

            // If no selected pending changes, return null
            if (artifact == null)
            {
                return null;
            }

            return new CheckInOperation(null, null, artifact, null);
        }

        /// <summary>
        /// Determines whether this command can execute.
        /// </summary>
        /// <param name="sender">The source for which to check the command.</param>
        /// <param name="args">Arguments related to the CanExecute event.</param>
        /// <returns>TRUE if the command can execute; FALSE otherwise.</returns>
        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            // Determine which items are selected
            List<PCTreeItem> treeitems = control.GetSelectedItems();

            if (treeitems == null || treeitems.Count == 0)
            {
                return false;
            }

            // Selections spanning more than one component disable the command.
            if(!TreeItemsUtil.AreUnderOneComponent(treeitems))
            {
                return false;
            }

            if (!ShouldEnable(treeitems))
            {
                 return false;
            }

            return true;
        }
        #endregion Methods
    }
}
