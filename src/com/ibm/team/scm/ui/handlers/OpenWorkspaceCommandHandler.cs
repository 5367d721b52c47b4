/*
 * Opens a repository workspace or stream in a tabbed editor, choosing captions, icons and error
 * text by the wrapper's IsStream flag. Execution clones the wrapper with an Editor view hint and
 * asks the editor manager for a controller keyed by item id. It then either shows the editor
 * already open for that id, or sets editor data and creates a new tab. The command is bound to the
 * parent control through the command-handler base.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui.editors;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.commands;
using com.ibm.team.scm.ui.editors.workspace;


namespace com.ibm.team.scm.ui.handlers
{
    using com.ibm.team.scm.ui.resources;

    public class OpenWorkspaceCommandHandler : CommandHandler
    {
        private readonly DependencyObject parent;

        /// <summary>
        /// Source of the item id, name, repository URL and stream flag used both for the editor and
        /// for the error message.
        /// </summary>
        private readonly WorkspaceWrapper workspaceWrapper;
        
        public OpenWorkspaceCommandHandler(WorkspaceWrapper workspaceWrapper, DependencyObject parent)
            :base(parent, SCMUILibraryCommands.OpenWorkspace)
        {
            this.workspaceWrapper = workspaceWrapper;
            this.parent = parent;
        }
        
     

        public override string ActionTitle
        {
            get
            {
                return (SCMUIConstants.OPEN_WORKSPACE_ACTION_NAME);
            }
        }

        #region implementation for CommonCommandHandler

       

        protected override string ErrorMessage
        {
            get
            {
                // The wrapper's name is formatted into the stream or workspace failure text; for
                // example, a stream named Main yields the stream message with Main inserted.
                if (workspaceWrapper.IsStream)
                {
                    return (string.Format(ScmUILibrary_VSResources.OPEN_STREAM_FAILED_MESSAGE,
                               workspaceWrapper.Name));
                }
                else
                {
                    return (string.Format(ScmUILibrary_VSResources.OPEN_WORKSPACE_FAILED_MESSAGE,
                               workspaceWrapper.Name));
                }


            }
        }

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args)
        {
            // A null wrapper makes execution a no-op.
            if (workspaceWrapper != null)
            {
                // The clone, not the handler's wrapper, gets the Editor view hint and is passed as
                // the new tab's context.
                WorkspaceWrapper clone = new WorkspaceWrapper(workspaceWrapper);
                clone.ViewHint = WrapperViewContext.Editor;
                WorkspaceWrapper newContext = clone;
                bool alreadyOpened;
                // Controllers are looked up by item id with the workspace factory; alreadyOpened
                // reports an existing editor for that id.
                RtcEditViewController ctrl = RtcEditorManager.DefaultInstance.GetController(parent, workspaceWrapper.ItemId, out alreadyOpened, WorkspaceEditViewControllerFactory.DefaultInstance);
                if (alreadyOpened)
                {
                    ctrl.ShowEditor();
                }
                else
                {
                    ITeamRepository repository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(workspaceWrapper.RepositoryURL);
                    // The stream flag goes into the editor data and also decides the tab caption
                    // and icon below.
                    WorkspaceEditorData edData = new WorkspaceEditorData(repository, workspaceWrapper.ItemId, workspaceWrapper.Name, workspaceWrapper.IsStream);
                    ctrl.SetEditorData(edData);
                    if (workspaceWrapper.IsStream)
                    {
                        ctrl.CreateTabbedEditor(ScmUILibrary_VSResources.STREAM_CAPTION, SCMImageCollection.GetImageUri("stream_obj.gif"), newContext);
                    }
                    else
                    {
                        ctrl.CreateTabbedEditor(ScmUILibrary_VSResources.REPOSITORY_WORKSPACE_CAPTION, SCMImageCollection.GetImageUri("workspace_obj.gif"), newContext);
                    }
                }
            }
        }

       #endregion
    }

}
