/*
 * Opens a snapshot in a tabbed editor, or brings up the editor already open for it. PerformExecute
 * asks the editor manager for a controller keyed by the snapshot's item id. When the manager
 * reports through its out flag that an editor exists, that editor is shown. Otherwise the
 * snapshot's repository is looked up by URL, the wrapper's fields are packed into
 * SnapshotEditorData and a new tab is created.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.foundation.ui.editors;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.commands;
using com.ibm.team.scm.ui.editors.snapshot;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.scm.ui;
using com.ibm.team.vs.@internal.service.dto;

namespace com.ibm.team.scm.ui.handlers
{
    public class OpenSnapshotCommandHandler : CommandHandler
    {
        private readonly DependencyObject parent;
        private readonly SnapshotWrapper snapshotWrapper;

        /// <summary>
        /// The wrapper supplies every value the editor is filled with; the parent is passed to the
        /// editor manager as the owner of the controller.
        /// </summary>
        public OpenSnapshotCommandHandler(SnapshotWrapper snapshotWrapper,
                                          DependencyObject parent)
            : base(parent, SCMUILibraryCommands.OpenSnapshot)
        {
            this.snapshotWrapper = snapshotWrapper;
            this.parent = parent;
        }

        protected void CmdCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            // Enablement is left entirely to the base class evaluation.
            args.CanExecute = EvaluateCanExecute(sender, args);
        }

        public override string ActionTitle
        {
            get
            {
                return SCMUIConstants.OPEN_SNAPSHOT_ACTION_NAME;
            }
        }

        protected override string ErrorMessage
        {
            get
            {
                return string.Format(ScmUILibrary_VSResources.OPEN_SNAPSHOT_FAILED_MESSAGE, snapshotWrapper.Name);
            }
        }

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args)
        {
            // With no snapshot wrapper the command does nothing.
            if (snapshotWrapper != null)
            {
                // The tab gets a copy of the wrapper marked for the tree view context, not the
                // wrapper passed to the constructor.
                var genericWrapper = new SnapshotWrapper(snapshotWrapper);
                genericWrapper.ViewHint = WrapperViewContext.TreeViewer;
                 var wrapper = genericWrapper;

                 bool getNewEditor;
                 // The controller is looked up by the snapshot's item id, so running the command
                 // again for the same snapshot finds the same controller.
                 RtcEditViewController viewController = 
                     RtcEditorManager.DefaultInstance.GetController(parent, snapshotWrapper.ItemId, out getNewEditor,
                                                                    SnapshotEditViewControllerFactory.DefaultInstance);
                 // When the flag comes back true the controller only shows its editor; no data is
                 // loaded and no tab is created.
                 if (getNewEditor)
                 {
                     viewController.ShowEditor();
                     return;
                 }

                // The repository is resolved from the snapshot's repository URL, not taken from
                // the tree.
                var repository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(snapshotWrapper.RepositoryURL);
                var editorData = new SnapshotEditorData(repository,
                                                             snapshotWrapper.ItemId,
                                                             snapshotWrapper.Name,
                                                             snapshotWrapper.WorkspaceID,
                                                             snapshotWrapper.BaselineIds,
                                                             snapshotWrapper.CreationDate,
                                                             snapshotWrapper.ModificationDate,
                                                             snapshotWrapper.Comment,
                                                             snapshotWrapper.CreatorItemId,
                                                             snapshotWrapper.WorkspaceWrapper);
                // The data must be set before the tab is created so the editor opens with the
                // snapshot's contents.
                viewController.SetEditorData(editorData);

                viewController.CreateTabbedEditor(ScmUILibrary_VSResources.SNAPSHOT_CAPTION, SCMImageCollection.GetImageUri("snapshot_obj.gif"), wrapper);
            }
        }
    }
}
