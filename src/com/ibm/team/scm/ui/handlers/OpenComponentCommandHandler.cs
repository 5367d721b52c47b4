/*
 * Opens a component in a tabbed editor, or brings its existing editor forward, through the
 * command-handler base that binds the OpenComponent command to the parent control. The editor
 * manager is asked for a controller by component id and reports whether an editor is already open.
 * An open editor is simply shown; otherwise the controller is given editor data and a new tab.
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
using com.ibm.team.scm.ui.editors.component;


namespace com.ibm.team.scm.ui.handlers
{
    using com.ibm.team.scm.ui.resources;

    public class OpenComponentCommandHandler : CommandHandler
    {
        private readonly DependencyObject parent;

        /// <summary>
        /// May be null, in which case execution does nothing.
        /// </summary>
        private readonly ComponentWrapper componentWrapper;
        
        public OpenComponentCommandHandler(ComponentWrapper componentWrapper, DependencyObject parentControl)
            :base(parentControl, SCMUILibraryCommands.OpenComponent)
        {
            this.parent = parentControl;
            this.componentWrapper = componentWrapper;
        }
        
        public override string ActionTitle
        {
            get
            {
                return (SCMUIConstants.OPEN_COMPONENT_ACTION_NAME);
            }
        }

        #region implementation for CommonCommandHandler

       
        protected override string ErrorMessage
        {
            get
            {
                // The format receives an empty argument, so the message carries no component name.
                return (string.Format(ScmUILibrary_VSResources.OPEN_COMPONENT_FAILED_MESSAGE,
                                    ""));
            }
        }

      

        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            // The command is enabled regardless of selection or state; a null wrapper is handled
            // in PerformExecute instead.
            return true;
        }

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args)
        {
            if (componentWrapper != null)
            {
                // The clone, not the handler's wrapper, is marked with the Editor view hint and
                // becomes the editor's context.
                ComponentWrapper clone = new ComponentWrapper(componentWrapper);
                clone.ViewHint = WrapperViewContext.Editor;
                ComponentWrapper newContext = clone;
                bool alreadyOpened;
                // alreadyOpened reports whether the returned controller already has an editor for
                // this component id.
                RtcEditViewController ctrl = RtcEditorManager.DefaultInstance.GetController(parent, componentWrapper.ComponentId, out alreadyOpened, ComponentEditViewControllerFactory.DefaultInstance);
                if (alreadyOpened)
                {
                    ctrl.ShowEditor();
                }
                else
                {
                    ITeamRepository repository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(componentWrapper.RepositoryURL);
                    ComponentEditorData edData = new ComponentEditorData(repository, componentWrapper.ComponentId, componentWrapper.ComponentName);
                    // Editor data built from the repository, component id and name is set on the
                    // controller before the tab is created with the component caption and icon.
                    ctrl.SetEditorData(edData);
                    ctrl.CreateTabbedEditor(ScmUILibrary_VSResources.COMPONENT, SCMImageCollection.GetImageUri("compont_unld_obj.gif"), newContext);
                }
            }
        }

       #endregion
    }

}
