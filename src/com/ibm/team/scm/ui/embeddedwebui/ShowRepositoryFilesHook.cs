using System;
using System.Collections.Generic;
using System.Windows.Threading;

using Microsoft.VisualStudio.Shell;

using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.json;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.scm.client;
using com.ibm.team.scm.ui.editors;
using com.ibm.team.scm.ui.filebrowser;
using com.ibm.team.scm.ui.filebrowser.view;
using com.ibm.team.scm.ui.itemssources.filebrowser;

namespace com.ibm.team.scm.ui.embeddedwebui
{
    /// <summary>
    /// Hook that opens the repository file browser at a baseline or history point for the component
    /// taken from the hook input.
    /// </summary>
    public class ShowRepositoryFilesHook : ScriptingHook
    {
        #region Public Member Declarations

        // Name of the ShowRepositoryFiles operation
        public const string SHOW_REPOSITORY_FILES = "showRepositoryFilesView";

        #endregion

        public ShowRepositoryFilesHook( ScriptingMediatorInput input ) : base( input )
        {
            this.Name = SHOW_REPOSITORY_FILES;
        }

        #region Public Member Overrides

        /// <summary>
        /// This method implements the actual hook operations. It should not be overriden directly;
        /// In addition to the response id and scripted arguments, you are also provided the callback method 
        /// that triggered this invocation. This could be useful to distinguish from the hook invocation event
        /// of different tabs in web ui scripting.
        /// </summary>
        /// <param name="requestId">A unique identifier that originated this hook invocation. It should be used as the argument for all response callbacks to the specified operation.</param>
        /// <param name="operationArgs">The argument that has been scripted through the "rtc.hook()" method as JSON schema.</param>
        /// <param name="callbackMethod">The JSON string of the scripting invocation that generated the hook invocation. Usefull for distinguishing multiple web ui tabs using the same hook.</param>
        /// <returns></returns>
        public override JSONObject invokeOperation( string requestId, object operationArgs, string callbackMethod, Dispatcher dispatcher )
        {
            JSONArray arguments = operationArgs as JSONArray;
            // A non-object first element becomes null here, and the view is then left unchanged.
            JSONObject openRepoDetails = arguments[0] as JSONObject;

            // Show Repository Files view
            ShowRepositoryFilesView( openRepoDetails );

            // Return result
            return GetSuccessResult();
        }

        #endregion

        #region Private Member Functions

        private void ShowRepositoryFilesView( JSONObject jsonContext )
        {
            // Without a login, or if the user declines it, nothing is shown. The page still
            // receives a success result.
            if ( !EditorUtil.PromptLoginDialogIfNotLoggedIn( null, Input.Repository ) )
            {
                return;
            }

            // Each level from the service down to the view may be missing. Any null silently skips
            // the load.
            IRepositoryFileBrowserToolWindowProvider toolWindowProvider = Package.GetGlobalService( typeof( SRepositoryFileBrowserToolWindowProvider ) ) as IRepositoryFileBrowserToolWindowProvider;

            // if tool window was created
            if ( toolWindowProvider != null )
            {
                RepositoryFileBrowserToolWindow toolWindow = toolWindowProvider.GetToolWindow_FileBrowser();

                if ( toolWindow != null )
                {
                    RepositoryBrowserView view = toolWindow.GetFileBrowserView();

                    if ( view != null )
                    {
                        if ( jsonContext != null )
                        {
                            String versionableItemId = null;
                            String versionId = null;

                            Dictionary<String, String> context = convertJSONContext( jsonContext );

                            // A baseline takes precedence over a change history entry. If neither
                            // is present, both ids stay null and are passed on as null.
                            if ( context.ContainsKey( "baseline" ) )
                            {
                                versionableItemId = context["baseline"];
                                versionId = "baseline";
                            }
                            else if ( context.ContainsKey( FilesystemClient.CHANGEHISTORY ) )
                            {
                                versionableItemId = context[FilesystemClient.CHANGEHISTORY];
                                versionId = FilesystemClient.CHANGEHISTORY;
                            }

                            bool showIdOnTree = ScmClient.DefaultInstance.VersionIdentifierOptions.ShowVersionInRepositoryBrowser;
                            ParmsRepositoryFileBrowser parms = new ParmsRepositoryFileBrowser( Input.Repository, versionableItemId, Input.ComponentId, RepositoryItemType.COMPONENT, showIdOnTree, null, versionId ) {
                                showLocks = false
                            };

                            view.LabelContent = Input.Label;
                            view.LoadContents( parms );
                        }
                    }
                }
            }
        }

        #endregion
    }
}
