/*
 * Binds the open-change-request command to a pending-changes control and offers it as a
 * contributed menu item. When the command runs, PerformExecute walks the control's current
 * selection and gives the target URI of each item whose handle is an OslcLinkDTO to the current
 * web client provider. The base PerformExecute is not called, so no operation or progress viewer
 * is involved.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using System.Web;


using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.util;

using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.process.ui;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.filesystem.client;
namespace com.ibm.team.filesystem.ui.handlers
{
    /// <summary>
    /// Opens the change requests linked to the selected pending-change items in the web browser.
    /// This runs no background operation.
    /// </summary>
    public class OpenChangeRequest : OperationCommandHandler
    {
        /// <summary>
        /// Kept so that PerformExecute can read the selection. The same control is also passed to
        /// the base as the parent.
        /// </summary>
        private readonly AbstractPendingChangesControl control;

        /// <summary>
        /// The command comes from the current pending-changes commands provider, and
        /// GetContributedMenuItem reads the same command from it.
        /// </summary>
        public OpenChangeRequest(AbstractPendingChangesControl parentControl)
            : base(parentControl, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.OpenChangeRequestCommand)
        {
            control = parentControl;
        }

        /// <summary>
        /// Not used, because PerformExecute is overridden and never creates an operation.
        /// </summary>
        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            return null;
        }

        public ContributedMenuItem GetContributedMenuItem()
        {

            // The item reuses this handler's Binding, so choosing the menu entry reaches
            // PerformExecute. Its header is the command's own text, with relevance 8 in the first
            // team separator group.
            return new ContributedMenuItem
                        {
                            Command = FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.OpenChangeRequestCommand,
                            Header = FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.OpenChangeRequestCommand.Text,
                            CommandBindings = {this.Binding},
                            Relevance = 8,
                            MenuGroup = MenuGroup.Team_Seperator1
                        };
        }

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args)
        {
            // Selected items that are not links are skipped. Several selected links each open
            // their own browser page.
            foreach (PCTreeItem item in control.GetSelectedItems())
            {
                // as yields null for any other handle type, so those items are skipped.
                var oslcLink = item.Handle as OslcLinkDTO;
                if (oslcLink != null)
                {
                    // The link's target URI is passed as it is.
                    WebUIEnvironment.CurrentWebClientUIProvider.OpenWebURL(oslcLink.TargetUri);
                }
            }
        }

        public override string ActionTitle
        {
            get { return FilesystemUIResourceUtil.OpenChangeRequests; }
        }

        protected override string ErrorMessage
        {
            get { return FilesystemUILibraryResources.ErrorOpenChangeRequest; }
        }
    }
}
