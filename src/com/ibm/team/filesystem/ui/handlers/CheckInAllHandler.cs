using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.filesystem.ui.resources;

namespace com.ibm.team.filesystem.ui.handlers
{
    /// <summary>
    /// This class defines the command to check in components.
    /// </summary>
    public class CheckInAllHandler : CheckInAbstractHandler, IMenuItemProvider
    {
        private readonly AbstractPendingChangesControl control;

        /// <summary>
        /// Passed as the command parameter to tell a consolidated section header button apart from
        /// a context menu.
        /// </summary>
        public enum CommandSource
        {
            CONTEXTMENU, BUTTON, Toolbar = BUTTON
        };

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the CheckInAllHandler class for the specified pending
        /// changes view operation.
        /// </summary>
        /// <returns>A new CheckInAllHandler instance</returns>
        public CheckInAllHandler(AbstractPendingChangesControl control)
            : base(control, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.CheckInAllCommand)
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
        
        public ContributedMenuItem GetContributedMenuItem()
        {
            return new ContributedMenuItem
            {
                Command = FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.CheckInAllCommand,
                Header = FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.CheckInAllCommand.Text,
                CommandBindings = { this.Binding },
                MenuGroup = MenuGroup.SECOND,
                Relevance = 8
            };
        }

        /// <summary>
        /// A BUTTON parameter checks in every visible workspace and component node. Anything else
        /// checks in the components that hold the selected items. Returns null when nothing
        /// applies.
        /// </summary>
        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            // By creating the CheckInOperation with the list of selected pending changes,
            // the run logic will be able to determine whether the user is checking in
            // components or change sets.
            //
            // for now, just checkin everything unless we come from the change set toolbar

            List<PCTreeItem> treeitems;

            // we have a very special case here from checking in a changeset using the
            // consolidated section header button
            if (ea.Parameter != null && (CommandSource)ea.Parameter == CommandSource.BUTTON)
            {
                treeitems = control.GetVisibleNodes();
               
                if (treeitems == null || treeitems.Count == 0)
                {
                    return null;
                }

                List<WorkspaceArtifact> workspaces = null;
                List<ComponentArtifact> components = null;

                // Nodes that are neither workspaces nor components are skipped. Lists are created
                // only when needed, so either list can be null when passed on.
                foreach (PCTreeItem ti in treeitems)
                {
                    PendingChangesArtifact artifact = ti.ToArtifact();
                    if (artifact is WorkspaceArtifact)
                    {
                        if (workspaces == null)
                        {
                            workspaces = new System.Collections.Generic.List<WorkspaceArtifact>(treeitems.Count);
                        }
                        workspaces.Add(artifact as WorkspaceArtifact);
                    }
                    else if (artifact is ComponentArtifact)
                    {
                        if (components == null)
                        {
                            components = new System.Collections.Generic.List<ComponentArtifact>(treeitems.Count);
                        }
                        components.Add(artifact as ComponentArtifact);
                    }
                }

                if ((workspaces == null || workspaces.Count == 0) && (components == null || components.Count == 0))
                {
                    return null;
                }

                // pass along the whole list for now
                return new CheckInOperation(workspaces, components, null, null);
            }

            treeitems = control.GetSelectedItems();

            // If no selected pending changes, return null
            if (treeitems == null || treeitems.Count == 0)
            {
                return null;
            }

            List<ComponentArtifact> selected = new System.Collections.Generic.List<ComponentArtifact>(treeitems.Count);

            foreach (PCTreeItem ti in treeitems)
            {
                // Items outside a component are skipped. Several items under one component add
                // that component once per item, so duplicates can occur.
                PCTreeItem parent = ti.FindParent(PCTreeItemType.COMPONENT);

                if (parent != null)
                {
                    selected.Add(parent.ToArtifact() as ComponentArtifact);
                }
            }

            // If no selected pending changes, return null
            if (selected.Count == 0)
            {
                return null;
            }

            return new CheckInOperation(null, selected, null, null);
         }

        /// <summary>
        /// Uses the same choice between visible and selected nodes as CreateOperation, so the
        /// enabled state matches what would be checked in.
        /// </summary>
        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            // special case if using the CheckinAll button in a consolidated section view
            List<PCTreeItem> treeitems;

            if (args.Parameter != null && (CommandSource)args.Parameter == CommandSource.BUTTON)
            {
                    treeitems = control.GetVisibleNodes();
            }
            else
            {
                // Determine which items are selected
                treeitems = control.GetSelectedItems();
            }

            if (treeitems == null || treeitems.Count == 0)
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
