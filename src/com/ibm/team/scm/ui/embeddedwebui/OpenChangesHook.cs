/*
 * Handles the openChanges script hook, which opens changes in either the change explorer or the
 * change summary view. It reads one JSON argument naming the view, plus selected
 * workspace-component states, change set handles, dates, component handles and a containing
 * workspace. These are reduced to ids in one dictionary, which feeds a blocking background
 * operation. For the explorer, the pre-step passes the change set ids through or builds a compare
 * configuration for a single state, and the callback shows the result. For the summary, the
 * pre-step runs a server compare per state and wraps the resulting change sets with the fetched
 * selected ones. Its callback shows them and then releases every compare id recorded in the shared
 * dictionary.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Threading;

using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.changeset.data;
using com.ibm.team.filesystem.changeset.ui;
using com.ibm.team.filesystem.changeset.util;
using com.ibm.team.filesystem.changesummary.ui;
using com.ibm.team.filesystem.changesummary.util;
using com.ibm.team.filesystem.changesummary.view;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.service.rest;
using com.ibm.team.filesystem.ui;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.json;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.repository;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.dto2;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.RTC.NET.diagnostic;
using Object = System.Object;

namespace com.ibm.team.scm.ui.embeddedwebui
{
    /// <summary>
    /// All per-call data travels in dictionaries passed between the pre-open steps and their
    /// callbacks, so the class holds constants and no instance fields of its own.
    /// </summary>
    public class OpenChangesHook : ScriptingHook
    {
        #region Public Member Declarations

        // Name of the Open Changes operation
        public const string OPEN_CHANGES = "openChanges";

        #endregion

        #region Private Member Declarations

        /// <summary>
        /// Keys used both to read fields of the JSON argument and to index the run-context
        /// dictionaries handed from invokeOperation to the pre-open steps and their callbacks.
        /// </summary>
        private const String KEY_SELECTED_OPERATIONS = "selectedOperations";
		private const String KEY_SELECTED_CHANGE_SETS = "selectedChangesets";
		private const String KEY_CONTAINING_WORKSPACE = "containingWorkspace";
        private const String KEY_CHANGE_SET_CONFIG_INPUT = "changeSetConfigInput";
        private const String KEY_CHANGE_SET_WRAPPERS = "changeSetConfigInput";
        /// <summary>
        /// Indexes the list that the summary pre-step fills with compare ids; the summary callback
        /// reads the same list from its input to release them.
        /// </summary>
        private const String KEY_TO_DEALLOCATE = "toDeallocate";
        private const String KEY_TYPE = "TYPE";
        private const String KEY_VALUE = "VALUE";

        /// <summary>
        /// The viewID field is itself a JSON object, and its VALUE entry holds the view name
        /// compared against the two view constants below.
        /// </summary>
        private const String KEY_VIEW_ID = "viewID";
        private const String KEY_DATES = "dates";
        private const String KEY_COMPONENT_IDS = "componentIds";

        /// <summary>
        /// The only accepted view names; any other value is traced as an error and no operation
        /// runs.
        /// </summary>
        private const String VIEW_CHANGE_SUMMARY = "changeSummary";
        private const String VIEW_CHANGE_EXPLORER = "changeExplorer";

        #endregion

        public OpenChangesHook( ScriptingMediatorInput input ) : base( input )
        {
            this.Name = OPEN_CHANGES;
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
            // Only the first element of the argument array is read, and it carries every field
            // this hook uses.
            JSONArray arguments = operationArgs as JSONArray;
            JSONObject openCEDetails = (JSONObject)arguments[0];

            JSONObject viewID = (JSONObject)openCEDetails.Get( KEY_VIEW_ID );
            // A missing viewID or VALUE is only traced, and the hook still returns the success
            // result without opening anything.
            if ( viewID == null )
            {
                RTCTrace.Msg( TraceLevel.Error, "No view type specified." );
                return GetSuccessResult();
			}

            String idValue = (String)viewID[KEY_VALUE];
            if ( idValue == null )
            {
                RTCTrace.Msg( TraceLevel.Error, "No view type specified." );
                return GetSuccessResult();
            }

            // Each list field is converted element by element with a cast, so an element of
            // another type throws InvalidCastException here, before any dialog or operation
            // starts.
            List<WorkspaceComponentState> selectedStates = ((List<Object>)GetListField( KEY_SELECTED_OPERATIONS, openCEDetails )).ConvertAll<WorkspaceComponentState>( delegate( Object wcs ) { return (WorkspaceComponentState) wcs; } );
            List<IItemHandle> changeSetHandles = ((List<Object>)GetListField( KEY_SELECTED_CHANGE_SETS, openCEDetails )).ConvertAll<IItemHandle>( delegate( Object item ) { return (IItemHandle) item; } );
			// Change sets are reduced to item ids for the background steps; the handles themselves
			// are kept only for the state-id check in warnIfNotCurrent.
			List<String> csIds = changeSetHandles.ConvertAll<String>( delegate( IItemHandle item ) { return item.ItemId; } );
			List<DateTime> dates = ((List<Object>)GetListField( KEY_DATES, openCEDetails )).ConvertAll<DateTime>( delegate( Object date ) { return (DateTime) date; } );
			// Component handles are reduced to item ids as well; the summary step passes them as
			// includedComponents and the explorer step as ComponentIDs.
			List<String> componentIds = ((List<Object>)GetListField( KEY_COMPONENT_IDS, openCEDetails )).ConvertAll<String>( delegate( Object item ) { return ((IItemHandle) item).ItemId; } );
			IWorkspaceHandle containingWS = (IWorkspaceHandle) GetField( KEY_CONTAINING_WORKSPACE, openCEDetails );
			// Stays null when no containing workspace was given, and the explorer step passes that
			// null through unchanged.
			String containingWSID = null;
			if ( containingWS != null )
			{
				containingWSID = containingWS.ItemId;
			}
            // Only plain ids, states and dates go into the run context, plus an empty list in which
            // the summary step keeps the compare ids it allocates. The same dictionary feeds
            // whichever pre-open step runs next.
            Dictionary<String, Object> runCtxInput = new Dictionary<String, Object>() {
				{ KEY_SELECTED_OPERATIONS, selectedStates },
				{ KEY_SELECTED_CHANGE_SETS, csIds },
                { KEY_CONTAINING_WORKSPACE, containingWSID },
                { KEY_DATES, dates },
				{ KEY_COMPONENT_IDS, componentIds },
				{ KEY_TO_DEALLOCATE, new List<String>() }
			};

			// check for unresolved changesets - warn, but continue
            warnIfNotCurrent( changeSetHandles, idValue );

            // Run Change Explorer Operation
            if ( VIEW_CHANGE_EXPLORER.Equals( idValue ) )
            {
                IProgressViewer progressDialog = new ProgressMonitorDialog( (DependencyObject)null, ScmUILibrary_VSResources.PROGRESS_OPENING_CHANGE_EXPLORER );
    
                OperationRunner<Dictionary<String, Object>, Dictionary<String, Object>> operation =
                    new OperationRunner<Dictionary<String, Object>, Dictionary<String, Object>>( progressDialog );
        
                operation.IsBlocking = true;
				// PreOpenChangeExplorer builds its output from runCtxInput; OpenChangeExplorer
				// then receives both dictionaries, the cancel flag and any exception.
				operation.Run( PreOpenChangeExplorer, runCtxInput, OpenChangeExplorer );
			} else if ( VIEW_CHANGE_SUMMARY.Equals( idValue ) )
			{
                IProgressViewer progressDialog = new ProgressMonitorDialog( (DependencyObject)null, ScmUILibrary_VSResources.PROGRESS_OPENING_CHANGE_SUMMARY );

				OperationRunner<Dictionary<String, Object>, Dictionary<String, Object>> operation =
					new OperationRunner<Dictionary<String, Object>, Dictionary<String, Object>>( progressDialog );

				operation.IsBlocking = true;
				// Same pattern as the explorer branch, but this callback also needs the input: it
				// reads the compare ids the pre-step appended to the KEY_TO_DEALLOCATE list in
				// runCtxInput.
				operation.Run( PreOpenChangeSummary, runCtxInput, OpenChangeSummary );
			}
			else
			{
				// The unknown-view case returns early, but with the same success result as the
				// normal path.
				RTCTrace.Msg( TraceLevel.Error, "Unknown view type requested: " + idValue );
                return GetSuccessResult();
			}

            // Return result
            return GetSuccessResult();
        }

		/// <summary>
		/// A handle with a non-null StateId stands for a change set at a specific state. The first
		/// such handle ends the scan and shows a single modal warning with only an OK button. Its
		/// text depends on whether the explorer or the summary is opening, and the open continues
		/// after it is closed.
		/// </summary>
		private void warnIfNotCurrent( List<IItemHandle> changeSetHandles, String viewId )
		{
            bool hasUnresolvedStates = false;
            foreach ( IItemHandle csHandle in changeSetHandles )
            {
                if ( csHandle.StateId != null )
                {
                    hasUnresolvedStates = true;
                    break;
                }
            }

            if ( hasUnresolvedStates )
            {
                String msg = VIEW_CHANGE_EXPLORER.Equals( viewId ) ? ScmUILibrary_VSResources.OpenChangesHook_ChangeExplorerWarning : ScmUILibrary_VSResources.OpenChangesHook_ChangeSummaryWarning;
                BasicMessageDialog warnDialog = new BasicMessageDialog( (DependencyObject)null,
                                                                        ScmUILibrary_VSResources.OpenChangesHoook_ChangeSetStatesTitle,
                                                                        msg,
                                                                        System.Drawing.SystemIcons.Warning,
                                                                        new MessageBoxResult[] { MessageBoxResult.OK }, MessageBoxResult.OK );
                WPFUtil.ShowModalDialog( warnDialog );
            }
        }

        /// <summary>
        /// Returns one of two output shapes, checked in this order. Selected change set ids win,
        /// even when states are also present; otherwise exactly one state yields a compare
        /// configuration. Any other mix, such as no change sets with zero or two states, returns
        /// null, and the callback then shows nothing.
        /// </summary>
        private Dictionary<String, object> PreOpenChangeExplorer( Dictionary<String, object> args, IProgressMonitor monitor )
        {
            List<WorkspaceComponentState> wcsList = (List<WorkspaceComponentState>) args[KEY_SELECTED_OPERATIONS];
            List<String> csList = (List<String>) args[KEY_SELECTED_CHANGE_SETS];
			String containingWSList = (String) args[KEY_CONTAINING_WORKSPACE];
            List<DateTime> dateList = (List<DateTime>) args[KEY_DATES];
            List<String> componentIds = (List<String>) args[KEY_COMPONENT_IDS];

            // 100 units are begun but no sub-work is reported; the finally block closes the
            // monitor on every return and on exceptions.
            monitor.BeginWork( ScmUILibrary_VSResources.PROGRESS_OPENING_CHANGE_EXPLORER, 100 );
			try
			{
				if ( csList.Count > 0 )
				{
				    return new Dictionary<String, Object>() {
                            { KEY_SELECTED_CHANGE_SETS, csList },
                            { KEY_CONTAINING_WORKSPACE, containingWSList }
                        };
				}
				else if ( wcsList.Count == 1 )
				{
					// The workspace of the single state is looked up in the hook's repository, so
					// its name can label the A side of the compare.
					ITeamRepositoryClient client = TeamPlatform.GetTeamRepositoryClient();
					ITeamRepository repo = client.GetTeamRepository( Input.Repository.ConnectionInfo.RepositoryURI );
					String workspaceName = FilesystemClient.DefaultInstance.GetWorkspaceDetails( repo, wcsList[0].Workspace.ItemId, false, false, monitor ).Name;
					if ( dateList.Count > 0 )
					{
						// DateTime.MinValue means no date. With a real first date, the label
						// becomes the resource format applied to the workspace name and that date;
						// with MinValue, the plain name stays.
						if ( !(dateList[0].Equals(DateTime.MinValue)) )
						{
							workspaceName = String.Format( ScmUILibrary_VSResources.COMPARE_HOOK_WORKSPACE_AT_DATE, workspaceName, dateList[0] );
						}
					}
					String previousOperation = ScmUILibrary_VSResources.PREVIOUS_OPERATION;
										
					// No change set ids are given: the changes are described by ContextA, built
					// from the selected state, limited to ComponentIDs, with the B side labelled
					// by the previous-operation text.
					ChangeSetConfigInput csInput = new ChangeSetConfigInput() {
						ChangeSetIDs = null,
						IsInComing = false,
						Mode = ChangeSetConfigInput.OpenMode.CHECK_OUTGOING_TO_FLOW,
						RepositoryURL = Input.Repository.ConnectionInfo.RepositoryURI,
						ContextA = CreateParmsContext( wcsList[0] ),
						ContextB = (wcsList.Count == 2) ? CreateParmsContext( wcsList[1] ) : null,
						OnlyInGroupNameA = workspaceName,
                        OnlyInGroupNameB = previousOperation,
                        ComponentIDs = componentIds.ToArray()
					};
                    return new Dictionary<String, Object>() {
                            { KEY_CHANGE_SET_CONFIG_INPUT, csInput },
                            { KEY_CONTAINING_WORKSPACE, containingWSList }
                        };
                }
				return null;
				
			}
			finally
			{
				monitor.Done();
			}
		}

        /// <summary>
        /// Cancel and a null output return silently, and an exception goes to the shared handler
        /// with the explorer error text. A missing provider or view is only traced, so nothing
        /// opens in any of these cases.
        /// </summary>
        private void OpenChangeExplorer( Dictionary<String, object> input, Dictionary<String, object> output, bool isCanceled, Exception exception )
        {
            if ( isCanceled )
            {
                return;
            }
            else if ( exception != null )
            {
                ExceptionHandler.Handle( ScmUILibrary_VSResources.PROGRESS_OPENING_CHANGE_EXPLORER, ScmUILibrary_VSResources.OpenChangesHook_ERROR_OPENING_CHANGE_EXPLORER, exception );
                return;
            }
            else if ( output == null )
            {
                return;
            }

            // Get the ChangeExplorer and make sure it is not null
            IChangeSetExplorerViewProvider provider = ChangeSummaryUtil.GetChangeExplorerViewProvider();
			ChangeSetExplorerView changeExplorerView = ( provider == null) ? null : provider.GetChangeSetExplorerView();

			if ( changeExplorerView == null )
			{
				RTCTrace.Msg( TraceLevel.Error, "OpenChangesHook.OpenChangeExplorer(): Provider or view is not available; Cannot open the Change Explorer." );
				return;
			}

            // A config input takes precedence. Otherwise the id list is shown through the static
            // overload, with the repository URI and the containing workspace id, which may be
            // null.
            if ( output.ContainsKey( KEY_CHANGE_SET_CONFIG_INPUT ) )
            {
			    changeExplorerView.ShowChangeSets( (ChangeSetConfigInput) output[KEY_CHANGE_SET_CONFIG_INPUT] );
            }
            else if ( output.ContainsKey ( KEY_SELECTED_CHANGE_SETS ) )
            {
                String containingWSId = (String)output[KEY_CONTAINING_WORKSPACE];
                List<String> selectedChangeSetList = (List<String>)output[KEY_SELECTED_CHANGE_SETS];
                ChangeSetExplorerView.ShowChangeSets( selectedChangeSetList.ToArray(), Input.Repository.ConnectionInfo.RepositoryURI, containingWSId, changeExplorerView );
			}
        }

		/// <summary>
		/// Builds a two-level context in the hook's repository: the outer historyreference points
		/// at the workspace item at the operation's state, and its subContext names the component.
		/// </summary>
		private ParmsContext CreateParmsContext( WorkspaceComponentState operation )
		{
			return new ParmsContext() {
				repositoryUrl = Input.Repository.ConnectionInfo.RepositoryURI,
				type = "historyreference",
				itemId = operation.Workspace.ItemId,
				state = operation.State,
				subContext = new ParmsContext() {
					repositoryUrl = Input.Repository.ConnectionInfo.RepositoryURI,
					type = "component",
					itemId = operation.Component.ItemId
				}
			};
		}
		
		/// <summary>
		/// Unlike the explorer callback, this ignores cancel. An error is reported, and a null output
		/// shows nothing. The compare ids the background step allocated, which it keeps in the
		/// input, are released on every path, after the summary when one is shown.
		/// </summary>
		private void OpenChangeSummary( Dictionary<String, object> input, Dictionary<String, object> output, bool isCanceled, Exception exception )
		{
			// Read before the try so the finally block can release the ids even when an exception,
			// a null output or an empty result ends the callback early.
			List<String> idsToDeal = (List<String>) input[KEY_TO_DEALLOCATE];
			try
			{
				if ( exception != null )
				{
					ExceptionHandler.Handle( ScmUILibrary_VSResources.PROGRESS_OPENING_CHANGE_SUMMARY, exception.Message, exception );
					return;
				}
				if ( output == null )
				{
					return;
				}
				
				// The summary pre-step always stores an array under this key, possibly empty. An
				// empty one returns without showing the view, but the ids are still released.
				ChangeSetWrapper[] cssInput = (ChangeSetWrapper[]) output[KEY_CHANGE_SET_WRAPPERS];

				if (cssInput.Length == 0)
				{
					// no changesets found
					return;
				}
				// Invalid wrappers are traced and not shown, and the finally block still releases
				// the compare ids.
				if ( !ChangeSummaryUtil.ValidateInputChangeSets( cssInput ) )
				{
					RTCTrace.Msg( TraceLevel.Error, "OpenChangesHook.OpenChangeSummary(): One or more data is invalid" );
					return;
				}
				
                IChangeSummaryViewProvider provider = ChangeSummaryUtil.GetChangeSummaryViewProvider();
                ChangeSummaryView changeSummary = (provider == null) ? null : provider.GetChangeSummaryView();
				
				if ( changeSummary == null )
				{
					RTCTrace.Msg( TraceLevel.Error, "OpenChangesHook.OpenChangeSummary(): Provider or view is not available; Cannot open the Change Summary." );
					return;
				}
				
				changeSummary.ShowChangeSummary( cssInput );
			}
			finally
			{
				// The server-side compare results are released in a second blocking operation.
                IProgressViewer progressDialog = new ProgressMonitorDialog( (DependencyObject)null, ScmUILibrary_VSResources.PROGRESS_OPENING_CHANGE_SUMMARY );
                // Deallocate receives the id list with no completion callback. With no ids it
                // still fetches the rest client, using 10 units of work.
                OperationRunner<List<String>, object> operation = new OperationRunner<List<String>, object>( progressDialog );
                operation.IsBlocking = true;
                operation.Run( Deallocate, idsToDeal, null );
			}
        }

		/// <summary>
		/// Builds the summary input in order. First come the explicitly selected change sets,
		/// fetched and wrapped with the hook's workspace id. Then comes, for each state, one server
		/// compare whose change sets are wrapped with that state's workspace id. Component ids,
		/// when present, limit every compare.
		/// </summary>
		private Dictionary<String, object> PreOpenChangeSummary( Dictionary<String, object> args, IProgressMonitor monitor )
		{
            List<WorkspaceComponentState> states = (List<WorkspaceComponentState>) args[KEY_SELECTED_OPERATIONS];
            List<String> sets = (List<String>) args[KEY_SELECTED_CHANGE_SETS];
            List<String> componentIds = (List<String>)args[KEY_COMPONENT_IDS];

            List<ChangeSetWrapper> changeSet = new List<ChangeSetWrapper>();

			// Wrap any passed CE's
			if ( sets.Count > 0 )
			{
                foreach ( ChangeSetWrapper foo in Wrap( sets, Input.WorkspaceId, new SubProgressMonitor( monitor, 1 ) ) )
                {
                    changeSet.Add( foo );
                }
			}
			// Store list to deallocate to be deallocated after the CS are run
			List<String> idsToDeallocate = (List<String>) args[KEY_TO_DEALLOCATE];

			// run engine against each WorkspaceComponentState
			if ( states.Count > 0 )
			{
				IFilesystemRestClient restClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient( monitor );
				foreach ( WorkspaceComponentState op in states )
				{
					// first compare
					ParmsCompareCE compareCEParms = new ParmsCompareCE();
					compareCEParms.context1 = CreateParmsContext( op );
                    if ( componentIds != null && componentIds.Count > 0 )
                    {
                        compareCEParms.includedComponents = componentIds.ToArray();
                    }
					// The returned id is recorded before its change sets are fetched, so if the
					// fetch fails, the id is already in the list the callback releases.
					String ceId = restClient.postCompareCE( compareCEParms, new SubProgressMonitor( monitor, 1 ) );

					// remember ID so it can be deallocated later
					idsToDeallocate.Add( ceId );

					// get CS
					ParmsGetAllStructuralChangesCE getCSParms = new ParmsGetAllStructuralChangesCE();
					// Outgoing changes of that compare are fetched with file changes and folders
					// included and OSLC links left out.
					getCSParms.inputId = ceId;
					getCSParms.incoming = false;
					getCSParms.settings = new ParmsResolveChangeSet();
					getCSParms.settings.includeChanges = true;
					getCSParms.settings.includeFoldersInChangeLists = true;
					getCSParms.settings.includeOslcLinks = false;

					ChangeSetSyncDTO[] sdtos = restClient.getAllStructuralChangesCE( getCSParms, new SubProgressMonitor( monitor, 1 ) );
					foreach ( ChangeSetWrapper bla in Wrap( sdtos, op.Workspace.ItemId ) )
					{
						changeSet.Add( bla );
					}
				}
			}
            // Stored as an array under KEY_CHANGE_SET_WRAPPERS, which the summary callback casts
            // back to ChangeSetWrapper[].
            return new Dictionary<String, Object>() {
					{ KEY_CHANGE_SET_WRAPPERS, changeSet.ToArray() }
				};
		}

        // Use this as a callback
        private object Deallocate( List<String> ids, IProgressMonitor monitor )
        {
            // Work is ids.Count * 10 + 10: ten units to get the rest client and ten per id, so
            // three ids give 40 units.
            monitor = ProgressMonitorUtil.BeginWork( monitor, ScmUILibrary_VSResources.PROGRESS_DEALLOCATING_CES, ids.Count * 10 + 10 );

            try
            {
                IFilesystemRestClient restClient = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient( new SubProgressMonitor( monitor, 10 ) );
                foreach ( String id in ids )
                {
                    // Ids are released one at a time in list order; an exception stops the loop,
                    // and the monitor is still closed in the finally block.
                    ChangeSetExplorerUtil.DeallocateCE( restClient, id, new SubProgressMonitor( monitor, 10 ) );
                }

                return null;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Wraps each DTO in order, so the result keeps the server's order; an empty DTO array
        /// gives an empty result.
        /// </summary>
        private ChangeSetWrapper[] Wrap( ChangeSetSyncDTO[] dtos, String workspaceId )
        {
            List<ChangeSetWrapper> converted = new List<ChangeSetWrapper>();
            foreach ( ChangeSetSyncDTO dto in dtos )
            {
                converted.Add( Wrap( dto, workspaceId ) );
            }
            return converted.ToArray();
        }

        /// <summary>
        /// Copies the repository, component, change set, comment, author and formatted date fields.
        /// The workspace id comes from the caller, and the remaining arguments are null or
        /// WrapperContext.UNDEFINED.
        /// </summary>
        private ChangeSetWrapper Wrap( ChangeSetSyncDTO changeSet, String workspaceId )
        {
            return new ChangeSetWrapper( changeSet.RepositoryUrl,
                                            workspaceId,
                                            changeSet.ComponentItemId,
                                            changeSet.ComponentName,
                                            changeSet.ChangeSetItemId,
                                            changeSet.ChangeSetComment,
                                            changeSet.AuthorContributorItemId,
                                            changeSet.AuthorContributorName,
                                            changeSet.LastChangeFormattedDate,
                                            null,
                                            com.ibm.team.foundation.core.wrappers.WrapperContext.UNDEFINED,
                                            null );
        }

        /// <summary>
        /// Fetches the DTOs for all given ids in one request, without file changes or folders, and
        /// wraps them with the given workspace id. The monitor is begun with 100 units and closed
        /// in the finally block.
        /// </summary>
        private ChangeSetWrapper[] Wrap( List<String> changeSets, String workspaceId, IProgressMonitor monitor )
        {
            monitor = ProgressMonitorUtil.BeginWork( monitor, ScmUILibrary_VSResources.PROGRESS_FETCHING_CHANGES, 100 );
            try
            {
                ParmsGetChangeSets parms = new ParmsGetChangeSets();
                parms.changeSetItemIds = changeSets.ToArray();
                parms.repositoryUrl = Input.Repository.ConnectionInfo.RepositoryURI;
                parms.settings = new ParmsResolveChangeSet();
                parms.settings.includeChanges = false;
                parms.settings.includeFoldersInChangeLists = false;

                ChangeSetSyncDTO[] dtos = FilesystemClient.DefaultInstance.GetChangeSetDTOs( parms, monitor );
                return Wrap( dtos, workspaceId );
            }
            finally
            {
                monitor.Done();
            }
        }

        #endregion

	}
}
