using System.Collections.Generic;
using System.Windows.Input;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.ui.handlers;

namespace com.ibm.team.filesystem.ui.handlers
{
    /// <summary>
    /// Command handler for collapsing children
    /// </summary>
    public class CollapseChildrenHandler : CommandHandler
    {
        private readonly AbstractPendingChangesControl control;

        /// <summary>
        /// Has the same members as the enum in CheckInAllHandler but is a separate type, so the
        /// parameter cast needs this handler's enum.
        /// </summary>
        public enum CommandSource
        {
            CONTEXTMENU, BUTTON, Toolbar = BUTTON
        };

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the CollapseChildrenHandler class.
        /// </summary>
        /// <returns>A new CollapseChildrenHandler instance.</returns>
        /// <param name="parentControl"></param>
        public CollapseChildrenHandler(AbstractPendingChangesControl parentControl)
            : base(parentControl, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.CollapseChildrenCommand)
        {
            this.control = parentControl;
        }

        #endregion Constructors

        #region Properties

        public override string ActionTitle
        {
            get
            {
                return FilesystemUILibraryResources.CollapseChildrenTitle;
            }
        }

        /// <summary>
        /// Failure message display when the operation fails.
        /// </summary>
        protected override string ErrorMessage
        {
            get
            {
                return FilesystemUILibraryResources.CollapseChildrenFailed;
            }
        }

        #endregion Properties

        /// <summary>
        /// Executes the command
        /// </summary>
        /// <param name="sender">The source for which to execute the command</param>
        /// <param name="ea">Arguements related to the event</param>
        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs ea)
        {
            List<PCTreeItem> treeitems;
            if (ea.Parameter != null && (CommandSource)ea.Parameter == CommandSource.BUTTON)
            {
                // A BUTTON parameter collapses every visible node; otherwise only the selection is
                // collapsed.
                treeitems = control.GetVisibleNodes();
            }
            else
            {
                // Determine which items are selected
                treeitems = control.GetSelectedItems();
            }

            if (treeitems == null || treeitems.Count == 0)
            {
                return;
            }

            foreach (PCTreeItem item in treeitems)
            {
                CollapseChildren(item);
            }
        }

        /// <summary>
        /// Collapse this tree node's children
        /// </summary>
        /// <param name="item">The node to collapse</param>
        public static void CollapseChildren(PCTreeItem item)
        {
            // Children are collapsed before the node itself, depth first, so the whole subtree
            // ends up collapsed.
            foreach (PCTreeItem child in item) // recursion takes care of it all
            {
                CollapseChildren(child);
            }
            item.Expanded = false;
        }

        /// <summary>
        /// Evaluates whether or not this command can be exectuted.
        /// </summary>
        /// <param name="sender">The source to be evaluated</param>
        /// <param name="args">Arguements for the event</param>
        /// <returns></returns>
        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            // always there if there are items
            List<PCTreeItem> treeitems = control.GetVisibleNodes();

            if (treeitems == null || treeitems.Count == 0)
            {
                return false;
            }

            return true;
        }
    }
}
