/*
 * Loads one work item from a team repository into a dialog, lets the user edit it, and saves or
 * reloads it. The title, summary, details, description and discussion sections all share one
 * LightweightWorkItemEditorContext. Loading, saving and refreshing each go through an
 * OperationRunner: a work delegate fetches or saves, then a completion delegate updates the
 * window. On an AuthenticationRequiredException, each completion delegate prompts for login and
 * reruns its own operation. The attribute map and workItemID are rebuilt from every fetched
 * working copy. The first load must finish before save or refresh can work, because only it
 * assigns workItemClient.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.repository.common.util;
using System.Runtime.InteropServices;
using com.ibm.team.repository.common;
using com.ibm.team.workitem.common.expression;
using com.ibm.team.workitem.rest.dto;
using com.ibm.team.workitem.query.rest.dto;
using com.ibm.team.vs.@internal.service.dto;
using com.ibm.team.workitem.common.query;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.workitem.client;
using com.ibm.team.foundation.ui;
using com.ibm.team.workitem.ui;
using com.ibm.team.repository.client;
using com.ibm.team.workitem.ui.resources;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.repository.common.exception;
using com.ibm.team.repository.dtos;
using com.ibm.team.workitem.ui.wrappers;
using com.ibm.team.workitem.ui.dialogs.lightweightworkitemeditor.slots;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.workitem.ui.explorer.attributes;
using com.ibm.team.workitem.ui.events;
using com.ibm.team.workitem.client.internalimpl;
using com.ibm.team.RTC.NET.diagnostic;
using OperationReportDTO = com.ibm.team.workitem.rest.dto.OperationReportDTO;
using ReportInfoDTO = com.ibm.team.workitem.rest.dto.ReportInfoDTO;

namespace com.ibm.team.workitem.ui.dialogs.lightweightworkitemeditor
{
    public partial class LightweightWorkItemEditorDialog : Window
    {
        /// <summary>
        /// Shared with every section through SetContext, and passed as the argument to each runner
        /// operation. Its ContextChangedEvent re-evaluates whether the OK button is enabled.
        /// </summary>
        private LightweightWorkItemEditorContext context;
        /// <summary>
        /// Assigned only in GetWorkItemAttributes; SaveWorkItem and RefreshRun use it without
        /// assigning it, so they depend on the initial load having run.
        /// </summary>
        private IWorkItemClient workItemClient;
        /// <summary>
        /// Latest working copy from the server; replaced by the initial load, by each successful
        /// save and by each refresh.
        /// </summary>
        private WorkItemDTO workItemWorkingCopy;
        /// <summary>
        /// Label of the "id" attribute; parsed with Int32.Parse when history wrappers are built, so
        /// it must hold digits, e.g. "42".
        /// </summary>
        private string workItemID;
        private LightweightWorkItemEditorFieldNames fieldNames;

        private RoutedUICommand saveWorkitem;
        private CommandBinding saveWorkItemCommandBinding;

        /// <summary>
        /// Attribute id to value for the current working copy, rebuilt by
        /// UpdateWorkItemAttributeMap. Lookups use the indexer, so a missing key such as "summary"
        /// throws KeyNotFoundException.
        /// </summary>
        readonly Dictionary<string, object> workItemAttributeToValueMap = new Dictionary<string, object>();

        /// <summary>
        /// Wires only the window-level handlers; the public constructor calls it first, so the
        /// cancel button, Escape key and save command exist before any load starts.
        /// </summary>
        private LightweightWorkItemEditorDialog(DependencyObject parent)
        {

            // Creates the named controls (cancelButton, okButton and the sections) that every
            // later line uses.
            InitializeComponent();

            cancelButton.Click += new RoutedEventHandler(cancelButton_Click);
            this.KeyDown += new KeyEventHandler(LightweightWorkItemEditorDialog_KeyDown);
            // Also assigns okButton.Command, so the OK button and Ctrl+S reach the same handler.
            SetCommandBinding();

        }

        /// <summary>
        /// Order matters here: the context must be set before SetFieldNames reads
        /// context.ProjectArea, and before the load operation receives it.
        /// </summary>
        public LightweightWorkItemEditorDialog(DependencyObject parent, LightweightWorkItemEditorContext context)
            : this(parent)
        {
            SetContext(context);
            SetFieldNames();
            titleSection.ShowStatusMessage(WorkItemUILibraryResources.LightweightWorkItemEditor_STATUS_LOADING);
            // Starts the asynchronous load; on success SetWorkitemAttributes fills the controls,
            // attaches UI handlers and hides this loading message.
            GetWorkItemAttributesOperation();

        }
        /// <summary>
        /// Raised by the shared context whenever an edit changes it; the OK button stays enabled
        /// only while all three validating sections report their required values as set.
        /// </summary>
        private void OnContextChangedEvent(object sender, EventArgs e)
        {
            okButton.IsEnabled = IsRequiredPropertiesSet();
        }

        #region Commands

        /// <summary>
        /// Guarded by okButton.IsEnabled, so Ctrl+S does nothing while required values are missing
        /// or while a save or refresh is running. Both buttons are disabled before the save starts,
        /// so a second save cannot begin. SaveCompleted re-enables them only on failure, because
        /// success closes the window.
        /// </summary>
        private void saveWorkItemExecutedEventHandler(object sender, ExecutedRoutedEventArgs e)
        {
            if (okButton.IsEnabled == true)
            {
                okButton.IsEnabled = false;
                titleSection.refresh.IsEnabled = false;
                titleSection.ShowStatusMessage(WorkItemUILibraryResources.LightweightWorkItemEditor_STATUS_SAVING);
                SaveWorkItemAttributesOperation();
            }
        }
        #endregion

        #region Button events
        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Disables both buttons during the reload. RefreshCompleted re-enables only the refresh
        /// button; the OK button changes again only through OnContextChangedEvent.
        /// </summary>
        void refresh_Click(object sender, RoutedEventArgs e)
        {
            titleSection.refresh.IsEnabled = false;
            okButton.IsEnabled = false;
           titleSection.ShowStatusMessage(WorkItemUILibraryResources.LightweightWorkItemEditor_STATUS_LOADING);
            RefreshWorkItemAttributesOperation();
        }

        #endregion

        #region Window events
        /// <summary>
        /// Escape or Cancel closes the window; every other key returns without setting e.Handled,
        /// so it keeps routing normally.
        /// </summary>
        void LightweightWorkItemEditorDialog_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Cancel:
                case Key.Escape:
                    Close();
                    break;
                default:
                    return;                   
            }            
        }
        #endregion
        
        #region commandBinding
        /// <summary>
        /// Registers the save command on the window itself, so it executes from the OK button or
        /// from Ctrl+S anywhere in the window.
        /// </summary>
        private void SetCommandBinding()
        {
            saveWorkitem = new RoutedUICommand(WorkItemUILibraryResources.LightweightWorkItemEditor_SAVE_WORK_ITEM_BTN_TEXT, WorkItemUILibraryResources.LightweightWorkItemEditor_SAVE_WORK_ITEM, typeof(LightweightWorkItemEditorDialog));
            saveWorkItemCommandBinding = new CommandBinding(saveWorkitem, saveWorkItemExecutedEventHandler);
            this.CommandBindings.Add(saveWorkItemCommandBinding);
            // The button's IsEnabled is set by hand elsewhere in this class rather than derived
            // from a CanExecute handler, since none is registered on the binding.
            okButton.Command =  saveWorkItemCommandBinding.Command;
            KeyBinding saveKeyBinding = new KeyBinding(saveWorkItemCommandBinding.Command, Key.S, ModifierKeys.Control);
            this.InputBindings.Add(saveKeyBinding);
        }
        #endregion

        #region Field Names
        /// <summary>
        /// Replaces default section labels with the names the presentation settings define for the
        /// context's project area. A null name leaves the label from the markup untouched. Each
        /// name gets COLON appended, e.g. a summary name of "Headline" becomes "Headline" followed
        /// by that colon resource.
        /// </summary>
        private void SetFieldNames()
        {
            fieldNames = LightweightWorkItemEditorPresentation.DefaultInstance.GetFieldNames(context.ProjectArea);

            if (fieldNames != null)
            {
                if (fieldNames.summary != null)
                {
                    summarySection.summaryLabel.Text = fieldNames.summary + WorkItemUILibraryResources.COLON;                    
                }
                if (fieldNames.details != null)
                {
                    detailsSection.detailsGroupBox.Header = fieldNames.details + WorkItemUILibraryResources.COLON;
                }
                if (fieldNames.workItemType != null)
                {
                    detailsSection.typeLabel.Text = fieldNames.workItemType + WorkItemUILibraryResources.COLON;
                }
                if (fieldNames.internalSeverity != null)
                {
                    detailsSection.severityLabel.Text = fieldNames.internalSeverity + WorkItemUILibraryResources.COLON;
                }
                if (fieldNames.foundIn != null)
                {
                    detailsSection.foundInLabel.Text = fieldNames.foundIn + WorkItemUILibraryResources.COLON;
                }
                if (fieldNames.category != null)
                {
                    detailsSection.categoryLabel.Text = fieldNames.category + WorkItemUILibraryResources.COLON;
                }
                if (fieldNames.tags != null)
                {
                    detailsSection.tagsLabel.Text = fieldNames.tags + WorkItemUILibraryResources.COLON;
                }
                if (fieldNames.owner != null)
                {
                    detailsSection.ownedByLabel.Text = fieldNames.owner+WorkItemUILibraryResources.COLON;
                }
                if (fieldNames.internalPriority != null)
                {
                    detailsSection.priorityLabel.Text = fieldNames.internalPriority + WorkItemUILibraryResources.COLON;
                }
                if (fieldNames.target != null)
                {
                    detailsSection.targetLabel.Text = fieldNames.target + WorkItemUILibraryResources.COLON;
                }
                if (fieldNames.duration != null)
                {
                    detailsSection.durationLabel.Text = fieldNames.duration + WorkItemUILibraryResources.COLON;
                }
                if (fieldNames.correctedEstimate != null)
                {
                    detailsSection.correctionLabel.Text = fieldNames.correctedEstimate + WorkItemUILibraryResources.COLON;
                }
                if (fieldNames.timeSpent != null)
                {
                    detailsSection.timeSpentLabel.Text = fieldNames.timeSpent + WorkItemUILibraryResources.COLON;
                }
                if (fieldNames.description != null)
                {
                    descriptionSection.descriptionGroupBox.Header = fieldNames.description + WorkItemUILibraryResources.COLON;
                }
                if (fieldNames.discussion != null)
                {
                    discussionSection.discussionGroupBox.Header = fieldNames.discussion + WorkItemUILibraryResources.COLON;
                }
            }
        }
        #endregion

        #region Operations

        /// <summary>
        /// Runs GetWorkItemAttributes with a status viewer, then hands its result, cancel flag and
        /// error to SetWorkitemAttributes. Called again from SetWorkitemAttributes after a
        /// successful login.
        /// </summary>
        private void GetWorkItemAttributesOperation()
        {

            IProgressViewer progressViewer = ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(this, WorkItemUILibraryResources.LightweightWorkItemEditor_EDIT_WORK_ITEM);
            OperationRunner<LightweightWorkItemEditorContext,object> runner = new OperationRunner<LightweightWorkItemEditorContext,object>(progressViewer);

            runner.Run(delegate(LightweightWorkItemEditorContext context, IProgressMonitor monitor)
            {
                return GetWorkItemAttributes(context, monitor);
            }, context, delegate(LightweightWorkItemEditorContext context, object returnVal, bool isCanceled, Exception error)
            {
                SetWorkitemAttributes(context, returnVal, isCanceled, error);
            });
        }

        /// <summary>
        /// Same pattern for saving: SaveWorkItem produces the OperationReportDTO that SaveCompleted
        /// inspects. SaveCompleted reruns this after a successful login.
        /// </summary>
        private void SaveWorkItemAttributesOperation()
        {

            IProgressViewer progressViewer = ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(this, WorkItemUILibraryResources.LightweightWorkItemEditor_SAVE_WORK_ITEM);
            OperationRunner<LightweightWorkItemEditorContext, OperationReportDTO> runner = new OperationRunner<LightweightWorkItemEditorContext, OperationReportDTO>(progressViewer);

            runner.Run(delegate(LightweightWorkItemEditorContext context, IProgressMonitor monitor)
            {
                return SaveWorkItem(context,monitor);
            }, context, delegate(LightweightWorkItemEditorContext context, OperationReportDTO returnVal, bool isCanceled, Exception error)
            {
                SaveCompleted(context, returnVal, isCanceled, error);
            });
        }

        /// <summary>
        /// Same pattern for reloading: RefreshRun fetches the item and RefreshCompleted pushes the
        /// new values into the controls.
        /// </summary>
        private void RefreshWorkItemAttributesOperation()
        {

            IProgressViewer progressViewer = ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(this, WorkItemUILibraryResources.LightweightWorkItemEditor_EDIT_WORK_ITEM);
            OperationRunner<LightweightWorkItemEditorContext, object> runner = new OperationRunner<LightweightWorkItemEditorContext, object>(progressViewer);

            runner.Run(delegate(LightweightWorkItemEditorContext context, IProgressMonitor monitor)
            {
                return RefreshRun(context, monitor);
            }, context, delegate(LightweightWorkItemEditorContext context, object returnVal, bool isCanceled, Exception error)
            {
                RefreshCompleted(context, returnVal, isCanceled, error);
            });
        }
        #endregion

        /// <summary>
        /// Subscribes to the context before handing it to the sections, so that edits made through
        /// any section raise ContextChangedEvent here. The same instance also supplies the modified
        /// values that SaveWorkItem sends.
        /// </summary>
        private void SetContext(LightweightWorkItemEditorContext editorContext)
        {
            context = editorContext;
            context.ContextChangedEvent += OnContextChangedEvent;

            titleSection.SetContext(context);
            summarySection.SetContext(context);
            detailsSection.SetContext(context);
            descriptionSection.SetContext(context);
            discussionSection.SetContext(context);
            
        }

        /// <summary>
        /// Called only after SetCurrentValues has populated the controls. The description section
        /// gets no UI subscription here.
        /// </summary>
        private void SubscribeToEvents()
        {
            titleSection.refresh.Click += new RoutedEventHandler(refresh_Click);
            summarySection.SubscribeToUIEvents();
            detailsSection.SubscribeToUIEvents();
            discussionSection.SubscribeToUIEvents();
        }
        
        /// <summary>
        /// Cleared first so that attributes missing from a newer copy do not linger from an earlier
        /// fetch. Dictionary.Add throws ArgumentException on a repeated key. This runs inside the
        /// runner's work delegates, so such an exception reaches the completion delegate as its
        /// error.
        /// </summary>
        private void UpdateWorkItemAttributeMap(WorkItemDTO workingCopy)
        {
            workItemAttributeToValueMap.Clear();

            if (workingCopy.Attributes != null && workingCopy.Attributes.Length > 0)
            {
                for (int count = 0; count < workingCopy.Attributes.Length; count++)
                {
                    string attributeId = workingCopy.Attributes[count].Key;
                    object value = workingCopy.Attributes[count].Value;
                    workItemAttributeToValueMap.Add(attributeId, value);

                }
            }
        }
        /// <summary>
        /// Raised with the item id once a load has succeeded and the controls are filled.
        /// </summary>
        public event QuickEditWorkItemEventHandler WorkItemOpened;

        /// <summary>
        /// Raised with the item id and the changed attribute values after a save whose report is
        /// not an error.
        /// </summary>
        public event QuickEditWorkItemSavedEventHandler WorkItemSaved;
        
        /// <summary>
        /// Builds the history entry from the refetched attribute map. Any missing key, failed cast
        /// or non-numeric id is caught and traced, and the method then returns null.
        /// </summary>
        private WorkItemHistoryWrapper CreateWorkItemDisplayWrapper(ITeamRepository repository)
        {
            try
            {
                String summary = ((ContentDTO)workItemAttributeToValueMap["summary"]).Content;
              
                UIItemDTO workItemTypeDTO = (UIItemDTO)workItemAttributeToValueMap["id"];
                // e.g. workItemID "42" gives 42; a non-numeric label throws FormatException, which
                // the catch below handles.
                int id = Int32.Parse(workItemID);
                
                WorkItemHistoryWrapper wrapper = new WorkItemHistoryWrapper(context.ItemId, summary, id, repository);

                UIItemDTO state = (UIItemDTO)workItemAttributeToValueMap["internalState"];
                if (state != null)
                {
                    // Resolves the state's icon URL against the repository before it is stored on
                    // the wrapper's State.
                    System.Uri uri = ImageLocationFetcher.GetImageLocation(state.IconUrl, repository, null);

                    wrapper.State = new com.ibm.team.workitem.ui.explorer.attributes.State(state.Id, state.Label, uri, null);
                }

                wrapper.ProjectArea = context.ProjectArea;

                wrapper.ProjectAreaItemId = context.ProjectArea.DTO.ItemId;
                // The state group is parsed from the "stateGroup" item's Id and is set only when a
                // state was found above.
                if (wrapper.State != null)
                {
                    wrapper.State.StateGroup = int.Parse(((UIItemDTO)workItemAttributeToValueMap["stateGroup"]).Id);
                }


                return wrapper;
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "Error on creating workitemDisplayWrapper in Light Weight Work Item Editor" + ex.Message);
            }

            return null;

        }

         
        /// <summary>
        /// Work delegate for the initial load, split into 500 units: 300 for the editable
        /// properties and 200 for the work item. It returns null in every case; its results go into
        /// fields and sections. An unset project area throws at once, and that exception reaches
        /// SetWorkitemAttributes as its error.
        /// </summary>
        public  object GetWorkItemAttributes(LightweightWorkItemEditorContext context, IProgressMonitor monitor)
        {

            monitor = ProgressMonitorUtil.BeginWork(monitor, WorkItemUILibraryResources.RETRIEVING_WORK_ITEM, 500);

            try
            {
                if (!context.IsProjectAreaSet)
                {
                    throw new Exception(WorkItemUILibraryResources.LightweightWorkItemEditor_CONTEXT_PROJECTAREA_NULL);
                }
               
                // The only assignment of workItemClient; SaveWorkItem and RefreshRun reuse it.
                workItemClient = WorkItemClient.DefaultInstance;

                // Allowed values and required-property names are pushed into the sections before
                // any current value exists, so FillCombos has data to show later.
                WorkItemEditableProperties workItemEditableProperties = workItemClient.GetWorkItemEditableProperties(context.ItemId, context.TeamRepository, null, null, false, new SubProgressMonitor(monitor, 300));
                if (workItemEditableProperties != null)
                {
                    SetPropertyToValuesMap(workItemEditableProperties);
                    SetRequiredProperties(workItemEditableProperties);
                }

                // Checked between the two server calls, so a cancel skips the second fetch.
                ProgressMonitorUtil.CheckCancel(monitor);

                workItemWorkingCopy = workItemClient.GetWorkItem(context.ItemId, context.TeamRepository, true, false, false, false, new SubProgressMonitor(monitor, 200));
               
                UpdateWorkItemAttributeMap(workItemWorkingCopy);
               
                // The "id" attribute must be a UIItemDTO; its Label becomes workItemID.
                workItemID = ((UIItemDTO)workItemAttributeToValueMap["id"]).Label;
                
                // The state id is kept on the context, because SaveWorkItem sends
                // editorContext.StateId with the save.
                context.StateId = workItemWorkingCopy.StateId;
                ProgressMonitorUtil.CheckCancel(monitor);
                return null;     

            }
            finally
            {
                // Runs on success, cancel or exception, so the monitor is always finished.
                monitor.Done();
            }

        }

        /// <summary>
        /// Routes each attribute's allowed-value list to the section that owns its combo, e.g.
        /// "owner" goes to details and "actionValues" to summary. Attribute names not listed are
        /// ignored.
        /// </summary>
        private void SetPropertyToValuesMap(WorkItemEditableProperties workItemEditableProperties)
        {

            UIItemSetDTO[] allValues = workItemEditableProperties.AllValues;

            if (allValues != null && allValues.Length > 0)
            {
                for (int count = 0; count < allValues.Length; count++)
                {
                    string key = allValues[count].AttributeName;
                    switch (key)
                    {
                        case "workItemType":
                        case "internalSeverity":
                        case "foundIn":
                        case "category":
                        case "owner":
                        case "internalPriority":
                        case "target":
                            detailsSection.AddToPropertyValuesMap(key, allValues[count].UiItems);
                            break;
                        case "internalResolution":
                        case "actionValues":
                            summarySection.AddToPropertyValuesMap(key, allValues[count].UiItems);
                            break;

                    }

                }
            }
        }

        /// <summary>
        /// Routes each required attribute name to the section that validates it.
        /// IsRequiredPropertiesSet combines only the details, summary and discussion sections, so a
        /// required name not listed here, such as "description", is not checked.
        /// </summary>
        private void SetRequiredProperties(WorkItemEditableProperties workItemEditableProperties)
        {
            String[] requiredProperties = workItemEditableProperties.RequiredProperties;
            if (requiredProperties != null && requiredProperties.Length > 0)
            {
                for (int count = 0; count < requiredProperties.Length; count++)
                {
                    string key = requiredProperties[count];

                    switch (key)
                    {
                        case "workItemType":
                        case "internalSeverity":
                        case "foundIn":
                        case "category":
                        case "internalTags":
                        case "owner":
                        case "internalPriority":
                        case "target":
                        case "duration":
                        case "correctedEstimate":
                        case "timeSpent":
                            detailsSection.AddToRequiredPropertiesMap(key);
                            break;
                        case "summary":
                        case "internalState":
                        case "internalResolution":
                            summarySection.AddToRequiredPropertiesMap(key);
                            break;
                        case "internalComments":
                            discussionSection.AddToRequiredPropertiesMap(key);
                            break;
                    }

                }
            }
        }

        /// <summary>
        /// Completion delegate for the initial load. A cancel returns with the loading message
        /// still shown. Any error other than authentication is reported and closes the dialog.
        /// Success fills the controls and records the item in history.
        /// </summary>
        public void SetWorkitemAttributes(LightweightWorkItemEditorContext editorContext, object returnVal, bool isCanceled, Exception error)
        {

            if (isCanceled)
            {
                return;
            }

            if (error != null)
            {
                // Marks the repository as needing credentials and prompts for login; when the
                // login succeeds the whole load restarts, otherwise an error is shown and the
                // dialog closes.
                if (error is AuthenticationRequiredException)
                {
                    ITeamRepository repo = ((AuthenticationRequiredException)error).Repository;
                    repo.State = TeamRepositoryState.AUTHENTICATION_REQUIRED;
                    repo.ErrorState = TeamRepositoryErrorState.INVALID_CREDENTIALS;
                    CommonLoginUtils.Login(this, repo);

                    if (repo != null && repo.State == TeamRepositoryState.LOGGED_IN)
                    {
                        GetWorkItemAttributesOperation();
                        return;
                    }
                    else
                    {
                        MessageDetails messageDetails = new MessageDetails(WorkItemUILibraryResources.REPOSITORY_NULL, WorkItemUILibraryResources.REPOSITORY_NULL_MessageId, WorkItemUILibraryResources.REPOSITORY_NULL_UserAction, WorkItemUILibraryResources.REPOSITORY_NULL_UserExplanation, ProductHelpUtil.HelpPage.WORKITEM_ERROR_MESSAGES_ID);
                        MessageDialog.Error(WorkItemUILibraryResources.LightweightWorkItemEditor_ERROR_LOADING_WORK_ITEM, messageDetails);
                        Close();
                        return;
                    }
                }

                // Prefers the inner exception's message when there is one, and otherwise falls
                // back to the generic attribute-retrieval text.
                ExceptionHandler.Handle(WorkItemUILibraryResources.LightweightWorkItemEditor_EDIT_WORK_ITEM, error.InnerException != null ? error.InnerException.Message : WorkItemUILibraryResources.LightweightWorkItemEditor_ERROR_RETRIEVING_ATTRIBUTES, error);

                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, WorkItemUILibraryResources.LightweightWorkItemEditor_ERROR_RETRIEVING_ATTRIBUTES);
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, error.Message);
                Close();
                return;

            }



            // Combos are filled before current values are applied, so a current value can be
            // selected among the loaded items. Handlers are attached only afterwards.
            FillCombos();
            SetCurrentValues();
            
            SubscribeToEvents();            

            titleSection.HideStatusMessage();

            if (WorkItemOpened != null)
            {
                WorkItemOpened(editorContext.ItemId);
            }

            // Adds the opened item to the work item history. A missing repository skips this step,
            // and any failure is only traced, so the dialog stays open.
            try
            {
                ITeamRepository repository = editorContext.ProjectArea.Parent;
                if (repository == null)
                {
                    return;
                }
                String summary = ((ContentDTO)workItemAttributeToValueMap["summary"]).Content;
                int id = Int32.Parse(workItemID);

                // Unlike CreateWorkItemDisplayWrapper, this constructor also receives the
                // repository URI from the project area's connection info.
                WorkItemHistoryWrapper wrapper = new WorkItemHistoryWrapper(editorContext.ProjectArea.Parent.ConnectionInfo.RepositoryURI, editorContext.ItemId, summary, id, repository);
                wrapper.ProjectAreaItemId = editorContext.ProjectArea.DTO.ItemId;
                wrapper.ProjectArea = editorContext.ProjectArea;
                WorkItemEventMediator.DefaultInstance.RaiseOnAddtoWorkItemHistoryEvent(wrapper, new EventArgs());
            }
            catch (Exception ex) 
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, " Exception while adding workitem to History LightweightWorkItemEditorDialog:SetWorkitemAttributes" + ex.Message);
            }

        }

        /// <summary>
        /// True only when the details, summary and discussion sections all report their required
        /// values as set.
        /// </summary>
        private bool IsRequiredPropertiesSet()
        {
            return (detailsSection.IsRequiredPropertiesSet() && summarySection.IsRequiredPropertiesSet() && discussionSection.IsRequiredPropertiesSet());
        }

        private void FillCombos()
        {
            summarySection.FillCombos();
            detailsSection.FillCombos();
            
        }

        /// <summary>
        /// Dispatches each stored attribute to the section that displays it; ids not listed are
        /// ignored. Every map value is cast to Value first, including values that are not
        /// dispatched. "workItemType" also goes to the title section together with workItemID.
        /// </summary>
        private void SetCurrentValues()
        {
            if (workItemAttributeToValueMap != null && workItemAttributeToValueMap.Count > 0)
            {
                foreach (string attributeId in workItemAttributeToValueMap.Keys)
                {
                    Value value = (Value)workItemAttributeToValueMap[attributeId];
                    switch (attributeId)
                    {
                        case "workItemType":
                            detailsSection.SetCurrentValues(attributeId, value);
                            titleSection.SetCurrentValues(attributeId, value, workItemID);
                            break;
                        case "internalSeverity":
                        case "foundIn":
                        case "category":
                        case "internalTags":
                        case "owner":
                        case "internalPriority":
                        case "target":
                        case "duration":
                        case "correctedEstimate":
                        case "timeSpent":
                            detailsSection.SetCurrentValues(attributeId, value);                               
                            break;
                        case "summary":
                        case "internalState":
                        case "internalResolution":
                            summarySection.SetCurrentValues(attributeId, value); 
                            break;
                        case "description":
                            descriptionSection.SetCurrentValues(attributeId, value);
                            break;
                        case "internalComments":
                            discussionSection.SetCurrentValues(attributeId, value);
                            break;

                    }


                }
            }
        }

        
        /// <summary>
        /// Work delegate for saving, with 10 units of progress. Modified values are copied into two
        /// parallel arrays in dictionary enumeration order, so keys[i] pairs with values[i], e.g.
        /// {summary:"A", owner:"u1"} gives keys [summary, owner] and values [A, u1].
        /// </summary>
        private OperationReportDTO SaveWorkItem(LightweightWorkItemEditorContext editorContext, IProgressMonitor monitor)
        {

            monitor = ProgressMonitorUtil.BeginWork(monitor, WorkItemUILibraryResources.LightweightWorkItemEditor_SAVING_WORK_ITEM_PROGRESS, 10);
            try
            {

                Dictionary<string, string> modifiedAttributete = editorContext.GetModifiedAttributeStringValues();

                string[] keys = new string[modifiedAttributete.Keys.Count];
                string[] values = new string[modifiedAttributete.Values.Count];

                int count = 0;
                foreach (string attribute in modifiedAttributete.Keys)
                {
                    keys[count] = attribute;
                    values[count] = modifiedAttributete[attribute];
                    count++;
                }

                // Reads the field rather than editorContext; the runner is given this same field,
                // so both refer to one object. A selected state action's id goes to the server,
                // and null means no state change.
                string stateId = context.IsStateSet == true ? context.State.Id : null;

                ProgressMonitorUtil.CheckCancel(monitor);
                OperationReportDTO operationReport = workItemClient.SaveWorkItem(editorContext.ItemId, editorContext.StateId, editorContext.TeamRepository, keys, values, null, null, stateId, monitor);

                // Only on an OK report are the new state id and a fresh copy fetched, so
                // SaveCompleted reads the server's values (modified, modifiedBy, state) from the
                // map.
                if (operationReport.Severity == LightweightWorkItemEditorConstants.OK)
                {
                    editorContext.StateId = operationReport.WorkItem.StateId;
                    workItemWorkingCopy = workItemClient.GetWorkItem(context.ItemId, context.TeamRepository, true, false, false, false,monitor);
                    UpdateWorkItemAttributeMap(workItemWorkingCopy);
                }

                monitor.Worked(7);
                ProgressMonitorUtil.CheckCancel(monitor);
                return operationReport;

            }
            finally
            {
                monitor.Done();
            }
            
        }

        /// <summary>
        /// Case-insensitive suffix match against the action's Id or Name. For example, an Id ending
        /// in "startWorking" returns true, and a null action returns false. The null culture
        /// argument means the current culture is used for the comparison.
        /// </summary>
        bool isStartWorkingTrue(StateAction actionvalue)
        {
            if(actionvalue != null)
            {                
                if(actionvalue.Id.EndsWith("StartWorking", true, null))
                {
                    return true;
                }
                if (actionvalue.Name.EndsWith("Start Working", true, null))
                {
                    return true;
                }
                if (actionvalue.Id.EndsWith("InProgress", true, null))
                {
                    return true;
                }
                if (actionvalue.Name.EndsWith("In Progress", true, null))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Completion delegate for saving. A failure leaves the dialog open with both buttons
        /// re-enabled for another attempt. A successful report notifies listeners and closes the
        /// window.
        /// </summary>
        private void SaveCompleted(LightweightWorkItemEditorContext editorContext, OperationReportDTO returnVal, bool isCanceled, Exception error)
        {
            titleSection.HideStatusMessage();
            if (isCanceled)
            {
                return;
            }
            
            if (error != null)
            {
                // Same login retry as the load path; the save reruns with the unchanged context
                // values, and a failed login closes the dialog.
                if (error is AuthenticationRequiredException)
                {
                    ITeamRepository repo = ((AuthenticationRequiredException)error).Repository;
                    repo.State = TeamRepositoryState.AUTHENTICATION_REQUIRED;
                    repo.ErrorState = TeamRepositoryErrorState.INVALID_CREDENTIALS;
                    CommonLoginUtils.Login(this, repo);

                    if (repo != null && repo.State == TeamRepositoryState.LOGGED_IN)
                    {
                        SaveWorkItemAttributesOperation();
                        return;
                    }
                    else
                    {
                        MessageDetails messageDetails = new MessageDetails(WorkItemUILibraryResources.REPOSITORY_NULL, WorkItemUILibraryResources.REPOSITORY_NULL_MessageId, WorkItemUILibraryResources.REPOSITORY_NULL_UserAction, WorkItemUILibraryResources.REPOSITORY_NULL_UserExplanation, ProductHelpUtil.HelpPage.WORKITEM_ERROR_MESSAGES_ID);
                        MessageDialog.Error(WorkItemUILibraryResources.ERROR_SAVING_WORK_ITEM, messageDetails);
                        Close();
                        return;
                    }
                }
                ExceptionHandler.Handle(WorkItemUILibraryResources.LightweightWorkItemEditor_SAVE_WORK_ITEM, error.InnerException != null ? error.InnerException.Message : WorkItemUILibraryResources.LightweightWorkItemEditor_ERROR_SAVING_ATTRIBUTES, error);
                okButton.IsEnabled = true;
                titleSection.refresh.IsEnabled = true;
            }
            else
            {

                // An error report joins its message and each info description on separate lines,
                // e.g. "Save failed\nA\nB\n", and shows them in an error dialog.
                if (returnVal.Severity == LightweightWorkItemEditorConstants.ERROR)
                {
                    string message = returnVal.Message + "\n";
                    if (returnVal.Infos != null && returnVal.Infos.Length > 0)
                    {
                        foreach (ReportInfoDTO info in returnVal.Infos)
                        {
                            message = message + info.Description + "\n";
                        }
                    }
                    MessageDetails messageDetails = new MessageDetails(message);
                    MessageDialog.Error(WorkItemUILibraryResources.LightweightWorkItemEditor_SAVE_WORK_ITEM, messageDetails);
                    okButton.IsEnabled = true;
                    titleSection.refresh.IsEnabled = true;
                }
                else
                {
                    // The refetched map supplies the state and server-computed fields that
                    // listeners need along with the user's own edits.
                    if (WorkItemSaved != null)
                    {
                        UIItemDTO state;
                        // When the state or type changed, the context's state is replaced with a
                        // STATE action built from the refetched "internalState" item.
                        if (editorContext.IsStateSet || editorContext.IsWorkItemTypeSet)
                        {
                            state = (UIItemDTO)workItemAttributeToValueMap["internalState"];
                            editorContext.State = new StateAction(state.Id, state.Label, state.IconUrl, StateActionType.STATE);
                        }

                        Dictionary<string, object> modifiedAttributes = editorContext.GetModifiedAttributeValues();

                        if (editorContext.IsWorkItemTypeSet) 
                        {
                            // Dictionary.Add throws ArgumentException if the modified values
                            // already contain this key; the same holds for the keys added below.
                            modifiedAttributes.Add("stateGroup", workItemAttributeToValueMap["stateGroup"]);
                        }
                        modifiedAttributes.Add("modified", workItemAttributeToValueMap["modified"]);
                        modifiedAttributes.Add("modifiedBy", workItemAttributeToValueMap["modifiedBy"]);
                        if (editorContext.IsResolutionSet) 
                        {
                            modifiedAttributes.Add("resolutionDate", workItemAttributeToValueMap["resolutionDate"]);
                            modifiedAttributes.Add("resolver", workItemAttributeToValueMap["resolver"]);
                        }

                        WorkItemSaved(editorContext.ItemId, modifiedAttributes);
                    }

                    String stateId = context.IsStateSet == true ? context.State.Id : null;
                   
                        // Built from the refetched map and passed to the mediator's modified event
                        // before the dialog closes.
                        WorkItemHistoryWrapper wrapper = CreateWorkItemDisplayWrapper(context.TeamRepository);

                  
                        WorkItemEventMediator.DefaultInstance.RaiseOnWorkItemModifiedEvent(new WorkItemHistoryWrapper[] { wrapper }, new EventArgs());
                  
                    Close();                    
                }

            }

        }

        /// <summary>
        /// Work delegate for refresh, with 5 units of progress and 4 reported after the fetch. It
        /// reuses workItemClient from the initial load and rebuilds the map, workItemID and the
        /// context's state id. Combo values and required properties are not reloaded.
        /// </summary>
        public object RefreshRun(LightweightWorkItemEditorContext editorContext, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, WorkItemUILibraryResources.RETRIEVING_WORK_ITEM, 5);

            try
            {

                workItemWorkingCopy = workItemClient.GetWorkItem(editorContext.ItemId, editorContext.TeamRepository, true, false, false, false, monitor);

                monitor.Worked(4);
                ProgressMonitorUtil.CheckCancel(monitor);

                UpdateWorkItemAttributeMap(workItemWorkingCopy);
               workItemID = ((UIItemDTO)workItemAttributeToValueMap["id"]).Label;
 editorContext.StateId = workItemWorkingCopy.StateId;
                return null;

            }
            finally
            {
                monitor.Done();
            }

        }

        /// <summary>
        /// Completion delegate for refresh. Unlike load and save, a failed login or other error
        /// leaves the dialog open with only the refresh button re-enabled.
        /// </summary>
        public void RefreshCompleted(LightweightWorkItemEditorContext editorContext, object returnVal, bool isCanceled, Exception error)
        {
            titleSection.HideStatusMessage();
            if (isCanceled)
            {
                return;
            }
            
            if (error != null)
            {
                if (error is AuthenticationRequiredException)
                {
                    ITeamRepository repo = ((AuthenticationRequiredException)error).Repository;
                    repo.State = TeamRepositoryState.AUTHENTICATION_REQUIRED;
                    repo.ErrorState = TeamRepositoryErrorState.INVALID_CREDENTIALS;
                    CommonLoginUtils.Login(this, repo);

                    if (repo != null && repo.State == TeamRepositoryState.LOGGED_IN)
                    {
                        RefreshWorkItemAttributesOperation();
                        return;
                    }
                    else
                    {
                        MessageDetails messageDetails = new MessageDetails(WorkItemUILibraryResources.REPOSITORY_NULL, WorkItemUILibraryResources.REPOSITORY_NULL_MessageId, WorkItemUILibraryResources.REPOSITORY_NULL_UserAction, WorkItemUILibraryResources.REPOSITORY_NULL_UserExplanation, ProductHelpUtil.HelpPage.WORKITEM_ERROR_MESSAGES_ID);
                        MessageDialog.Error(WorkItemUILibraryResources.LightweightWorkItemEditor_ERROR_REFRESHING_WORK_ITEM, messageDetails);
                        titleSection.refresh.IsEnabled = true;
                        return;
                    }
                }

                ExceptionHandler.Handle(WorkItemUILibraryResources.LightweightWorkItemEditor_REFRESH_WORK_ITEM, error.InnerException != null ? error.InnerException.Message : WorkItemUILibraryResources.LightweightWorkItemEditor_ERROR_RETRIEVING_ATTRIBUTES, error);
                titleSection.refresh.IsEnabled = true;
                return;
            }

            try
            {
                // Detaching first keeps SubscribeToEvents from adding refresh_Click a second time.
                // It also keeps the handlers detached while controls are repopulated, as on the
                // initial load.
                UnSubscribeToEvents();
                SetCurrentValues();
                SubscribeToEvents();

                // The change flag is reset either way. A comment already typed is then put back on
                // the context from the text box's DataContext, so it stays part of the next save.
                if (String.IsNullOrEmpty(discussionSection.commentsTextBox.Text))
                {
                    editorContext.ResetContextChangedFlag();
                }
                else
                {                    
                    editorContext.ResetContextChangedFlag();
                    editorContext.Comments = (ContentDTO)discussionSection.commentsTextBox.DataContext;
                }
              
                titleSection.refresh.IsEnabled = true;
            }
            catch (Exception ex)
            {

                RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "LightWeightWorkItemEditorDialog::RefreshCompleted: error " + ex);
             
            }

        }

        /// <summary>
        /// Removing a newly constructed handler works because delegates compare equal when their
        /// target and method match.
        /// </summary>
        private void UnSubscribeToEvents()
        {
            titleSection.refresh.Click -= new RoutedEventHandler(refresh_Click);
            summarySection.UnSubscribeToUIEvents();
            detailsSection.UnSubscribeToUIEvents();
            discussionSection.UnSubscribeToUIEvents();
        }
    }

    

}
