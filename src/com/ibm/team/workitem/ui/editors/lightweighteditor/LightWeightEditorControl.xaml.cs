/*
 * Hosts a form for creating a work item inside a save dialog. InitializeEditorControl builds the
 * layout through a view controller, or shows a no-presentation message when the project area and
 * type have no attributes. It also keeps the action button and error text in step with the
 * mandatory fields. PerformCreateWorkItemOperation pulls widget data through the dispatcher, runs
 * RunSaveOperation through a blocking operation runner and passes the report to PostSave. PostSave
 * sets ActionFailed, shows errors or retries after login, or builds a summary of the new item and
 * opens it. The dialog learns of changes to button enablement and error text through two
 * parameterless callbacks.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Threading;

using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.process.common;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.exception;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.workitem.client.internalimpl;
using com.ibm.team.workitem.common;
using com.ibm.team.workitem.common.web;
using com.ibm.team.workitem.common.web.location;
using com.ibm.team.workitem.query.rest.dto;
using com.ibm.team.workitem.rest.dto;
using com.ibm.team.workitem.ui;
using com.ibm.team.workitem.ui.dialogs.lightweightworkitemcreator;
using com.ibm.team.workitem.ui.editors.data;
using com.ibm.team.workitem.ui.editors.openworkitem;
using com.ibm.team.workitem.ui.editors.presentation;
using com.ibm.team.workitem.ui.editors.widgets;
using com.ibm.team.workitem.ui.events;
using com.ibm.team.workitem.ui.explorer.attributes;
using com.ibm.team.workitem.ui.resources;
using com.ibm.team.workitem.ui.wrappers;
using OperationReportDTO = com.ibm.team.workitem.rest.dto.OperationReportDTO;
using ReportInfoDTO = com.ibm.team.workitem.rest.dto.ReportInfoDTO;

namespace com.ibm.team.workitem.ui.editors.lightweighteditor
{
    /// <summary>
    /// Interaction logic for LightWeightEditorUI.xaml
    /// </summary>
    public partial class LightWeightEditorControl : UserControl
    {
        /// <summary>
        /// Assigned in InitializeEditorControl and read by the save path and by GetCreatedWorkItem
        /// for the project area, type and links.
        /// </summary>
        private OpenWorkItemEditorData editorData;
        private String initialSummary;
        private String initialDescription;

        /// <summary>
        /// Created only when the presentation is valid; otherwise it stays null, which is why the
        /// save path checks it before use.
        /// </summary>
        private LightWeightWorkitemViewController viewController;
        public event EventHandler<EventArgs> ActionEnablmentChanged;

        public WorkItemSummary CreatedWorkItem { get; private set; }
        /// <summary>
        /// Set by PostSave: true on cancel, on an exception, on a null report and on an
        /// error-severity report, and false once a created item has been recorded.
        /// </summary>
        public bool ActionFailed { get; private set; }
        public string ErrorMessage { get; private set; }
        public TextBlock MessageBoard { get; set; }
        public EnabledActionChangedDelegate ActionChangeHandler;
        public ErrorMessageChangedDelegate ErrorMessageChangeHandler;
        /// <summary>
        /// Holds the last enablement pushed to ActionChangeHandler.
        /// CheckIfMandatoryAttributeFieldsHaveValues compares against it, so the handler fires only
        /// when the state flips.
        /// </summary>
        public bool isActionEnabled = true;
        public bool isCancelEnabled = true;
        /// <summary>
        /// Remembers the widget that last failed the mandatory check, so the error message is
        /// refreshed only when the first failing widget changes.
        /// </summary>
        private IWorkItemEditorWidget previousMandatoryCheckFailedWidget = null;

        public LightWeightEditorControl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// This method gets the information about workitem type, state and ownerItemId
        /// from the save dialog and prepopulate the workitem id editor
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="data"></param>
        /// <param name="summary"></param>
        /// <param name="description"></param>
        /// <param name="encounteredError"></param>
        public void InitializeEditorControl(DependencyObject parent, OpenWorkItemEditorData data, String summary, String description, out bool encounteredError)
        {
            editorData = data;
            initialSummary = summary;
            initialDescription = description;
            encounteredError = false;

            // With null data nothing is built and encounteredError stays false.
            if (this.editorData != null)
            {
                if (HasValidPresentation(this.editorData))
                {
                    viewController = new LightWeightWorkitemViewController(this.editorData)
                                     {
                                         MessageBoard = this.MessageBoard
                                     };
                    // The handler is subscribed before the layout is built. The explicit check
                    // below then sets the initial button state and message before the user edits
                    // anything.
                    viewController.AttributeValueChangedHandler += CheckIfMandatoryAttributeFieldsHaveValues;
                    FrameworkElement viewerElement = viewController.CreateLayout();
                    this.TopLevelGrid.Children.Clear();
                    this.TopLevelGrid.Children.Add(viewerElement);
                    this.CheckIfMandatoryAttributeFieldsHaveValues();
                }
                else
                {
                    this.TopLevelGrid.Children.Clear();
                    this.TopLevelGrid.Children.Add(new NoPresentationMessage());
                    encounteredError = true;
                    // With no presentation there is nothing to save, so the action is disabled and
                    // the caller is told through encounteredError.
                    this.EnableActionButton(false);
                }
            }
        }

        /// <summary>
        /// This method is called from the save dialog when user clicks save button to create the new workitem
        /// </summary>
        public void PerformCreateWorkItemOperation()
        {
            // The button is disabled first so a second click cannot start another save. PostSave
            // enables it again after an exception other than authentication, a null report or an
            // error report. It stays disabled after a cancel or a success.
            this.EnableActionButton(false);

            if (viewController != null)
            {
                // Copies widget values into the controller before the runner starts;
                // RunSaveOperation then reads them through the controller's Get…Data methods.
                FetchSaveDataFromWidgets();
            }

            IProgressViewer progressViewer = ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(this, WorkItemUILibraryResources.Creating_Work_Item);
            OperationRunner<OpenWorkItemEditorData, OperationReportDTO> runner = new OperationRunner<OpenWorkItemEditorData, OperationReportDTO>(progressViewer);
            runner.IsBlocking = true;
            runner.Run(new OperationRunner<OpenWorkItemEditorData, OperationReportDTO>.RunWithProgress(RunSaveOperation), editorData, new OperationRunner<OpenWorkItemEditorData, OperationReportDTO>.RunCompleted(PostSave));
        }

        private OperationReportDTO RunSaveOperation(OpenWorkItemEditorData data, IProgressMonitor monitor)
        {
            // Progress is begun with 100 units. Collecting the data reports 25 and finishing the
            // server call reports 35, and the save itself gets a sub-monitor.
            monitor = ProgressMonitorUtil.BeginWork(monitor, WorkItemUILibraryResources.LightweightWorkItemEditor_SAVING_WORK_ITEM_PROGRESS, 100);
            try
            {
                if (viewController != null)
                {
                    List<string> attributeIdList = new List<string>();
                    List<string> attributeValueList = new List<string>();
                    List<string> linksValueList = new List<string>();
                    List<string> approvalsValueList = new List<string>();

                    // A false result means the description failed validation. The null return
                    // makes PostSave treat the save as failed and enable the button again.
                    if (!CollectAdditionalSaveInformation(attributeIdList, attributeValueList, linksValueList, approvalsValueList))
                    {
                        return null;
                    }

                    monitor.Worked(25);

                    string[] ids = attributeIdList.ToArray();
                    string[] values = attributeValueList.ToArray();
                    string[] linkValues = linksValueList.ToArray();
                    string[] approvalValues = approvalsValueList.ToArray();

                    String type = data.TypeId;
                    // After a type change the new type id is saved in place of the original one.
                    if (data.IsTypeChange)
                    {
                        type = data.TypeChangedTypeId;
                    }

                    String[] saverParams = null;
                    // The rich-text update parameter is always sent, and any additional parameter
                    // comes before it. For example, "x" gives {"x", rich-text parameter}; a null
                    // or empty value gives only the rich-text parameter.
                    if(!String.IsNullOrEmpty(data.AdditionalSaveParams))
                    {
                        saverParams = new string[2]{data.AdditionalSaveParams,"com.ibm.team.workitem.common.internal.updateExtendedRichText2"};
                    }
                    else
                    {
                        saverParams = new string[1]{"com.ibm.team.workitem.common.internal.updateExtendedRichText2"};
                    }

                    OperationReportDTO resultReport = WorkItemClient.DefaultInstance.SaveWorkItem(
                        data.ProjectArea, type, data.ItemId,ids, values, saverParams, approvalValues,
                        linkValues, null, new SubProgressMonitor(monitor, 200));

                    monitor.Worked(35);

                    // Null is returned when there is no view controller or validation fails;
                    // PostSave then treats the save as failed.
                    return resultReport;
                }
            }
            finally
            {
                // Runs on every exit, including the early null return after failed validation.
                monitor.Done();
            }

            return null;
        }

        private void PostSave(OpenWorkItemEditorData data, OperationReportDTO result, bool isCancelled, Exception error)
        {
            // The branches are checked in order: cancel, exception, null report, error-severity
            // report, and finally success.
            if (isCancelled)
            {
                this.ActionFailed = true;
            }
            else if (error != null)
            {
                this.ActionFailed = true;
                if (error is AuthenticationRequiredException)
                {
                    // After the login prompt, a logged-in repository causes the whole create
                    // operation to run again, which disables the button once more. Otherwise a
                    // repository error dialog is shown.
                    ITeamRepository repo = ((RepositoryConnectionException)error).Repository;
                    CommonLoginUtils.Login(this, repo);
                    if (repo != null && repo.State == TeamRepositoryState.LOGGED_IN)
                    {
                        // try save again!
                        this.PerformCreateWorkItemOperation();
                    }
                    else
                    {
                        MessageDetails details = new MessageDetails(WorkItemUIConstants.REPOSITORY_NULL, WorkItemUIConstants.REPOSITORY_NULL_MessageId, WorkItemUIConstants.REPOSITORY_NULL_UserAction, WorkItemUIConstants.REPOSITORY_NULL_UserExplanation, ProductHelpUtil.HelpPage.SnowOwlChat);
                        MessageDialog.Error(WorkItemUIConstants.ERROR_SAVING_WORK_ITEM, details);
                    }
                }
                else
                {
                    // The inner exception's message is preferred. Without one, a generic message
                    // about saving attributes is used.
                    ExceptionHandler.Handle(WorkItemUIConstants.LighweightWorkItemCreator_SAVE_WORK_ITEM, (error.InnerException != null ? error.InnerException.Message : WorkItemUIConstants.LighweightWorkItemCreator_ERROR_SAVING_ATTRIBUTES), error);
                    this.EnableActionButton(true);
                }
            }
            else if (result == null)
            {
                this.ActionFailed = true;
                this.EnableActionButton(true);
            }
            else if (result.Severity == LightweightWorkItemCreatorConstants.ERROR)
            {
                this.ActionFailed = true;
                // Builds one line per message. For example, message "M" with infos "A" and "B"
                // gives "M\nA\nB\n".
                string errorMessage = result.Message + "\n";
                if (result.Infos != null && result.Infos.Length > 0)
                {
                    foreach (ReportInfoDTO info in result.Infos)
                    {
                        errorMessage += info.Description + "\n";
                    }
                }

                MessageDetails details = new MessageDetails(errorMessage);
                MessageDialog.Error(WorkItemUIConstants.LighweightWorkItemCreator_SAVE_WORK_ITEM, details);
                this.EnableActionButton(true);
            }
            else
            {
                WorkItemSummary createdWorkItem = GetCreatedWorkItem(result.WorkItem);

                String itemId = (createdWorkItem != null ? createdWorkItem.ItemId : null);

                // An empty or missing item id shows an error dialog; CreatedWorkItem is not set
                // and the button stays disabled.
                if (String.IsNullOrEmpty(itemId))
                {
                    MessageDetails details = new MessageDetails(WorkItemUIConstants.LighweightWorkItemCreator_INVALID_WORK_ITEM_ID);
                    MessageDialog.Error(WorkItemUIConstants.LighweightWorkItemCreator_SAVE_WORK_ITEM, details);
                }
                else
                {
                    this.CreatedWorkItem = createdWorkItem;

                    // Builds the work item's web location from its item id and the project area's
                    // repository.
                    ResourceLocation resource = WorkItemWebUrl.GetViewWorkItemWebUrl(itemId, editorData.ProjectArea.Parent);

                    ITeamRepository repository = data.ProjectArea.Parent;
                    // The history event and the opening of the default editor happen only when the
                    // project area has a repository.
                    if (repository != null)
                    {
                        WorkItemHistoryWrapper item = new WorkItemHistoryWrapper(repository.ConnectionInfo.RepositoryURI, createdWorkItem.ItemId, createdWorkItem.Summary, resource.WebURL.ToString(), createdWorkItem.Id)
                                                      {
                                                          ProjectAreaItemId = data.ProjectArea.DTO.ItemId, 
                                                          ProjectArea = data.ProjectArea,
                                                          Type = createdWorkItem.Type,
                                                          State = createdWorkItem.State,
                                                          Resolution = createdWorkItem.Resolution,
                                                          OwnerItemId = createdWorkItem.OwnerItemId
                                                      };

                        WorkItemEventMediator.DefaultInstance.RaiseOnUpdateWorkItemHistoryEvent(item, new EventArgs());
                        WorkItemClientUIEnvironment.CurrentWorkItemEditorHelper.OpenWorkItemInDefaultEditor(null, item);
                    }
                    this.ActionFailed = false;
                }
            }
        }

        public void FetchSaveDataFromWidgets()
        {
            if (Dispatcher != null)
            {
                // Invoke runs the delegate on the control's own dispatcher thread and waits for it
                // to finish, so the widgets are read on the thread that owns them.
                Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(
                                                               delegate
                                                               {
                                                                    viewController.FetchSaveDataFromWidgets();
                                                               }));
            }
        }

        /// <summary>
        /// Returns false when attribute validation fails, otherwise true.
        /// </summary>
        private bool CollectAdditionalSaveInformation(List<string> attributeIdList, List<string> attributeValueList, List<string> linksValueList, List<string> approvalsValueList)
        {
            Dictionary<string, string> dictionary;
            // Keys and values go into two parallel lists in the same order, so position i in each
            // list pairs an attribute id with its value.
            if (viewController.GetSaveAttributeData(out dictionary))
            {
                Dictionary<string, string>.KeyCollection keyValue = dictionary.Keys;

                foreach (string key in keyValue)
                {
                    attributeIdList.Add(key);
                    attributeValueList.Add(dictionary[key]);
                }

                // When validation fails, link and approval data are not collected and the save
                // does not go ahead.
                if (!this.ValidateAttributeValues(dictionary))
                {
                    // Returning here skips collecting the link and approval data.
                    return false;
                }
            }

            string[] additionalSaveInfof;
            if (viewController.GetSaveLinkData(out additionalSaveInfof))
            {
                linksValueList.AddRange(additionalSaveInfof);
            }

            if (viewController.GetSaveApprovalData(out additionalSaveInfof))
            {
                approvalsValueList.AddRange(additionalSaveInfof);
            }

            // Links already held by the editor data are added after the links from the widgets.
            string[] data = editorData.GetlinkDatainSaveFormat();
            if (data != null && data.Length > 0)
            {
                linksValueList.AddRange(data);
            }
            return true;
        }

        private bool ValidateAttributeValues(Dictionary<string, string> dictionary)
        {
            if (dictionary.ContainsKey("description"))
            {
                String description = dictionary["description"];
                // Encoding.Unicode counts two bytes per UTF-16 code unit, so the 32768-byte limit
                // allows 16384 code units. A description of 16385 characters fails.
                if ((!string.IsNullOrEmpty(description)) && Encoding.Unicode.GetByteCount(description) > 32 * 1024)
                {
                    // Shows the size-limit message through the dispatcher of whichever thread is
                    // running the validation, before returning false.
                    Dispatcher.CurrentDispatcher.Invoke(DispatcherPriority.Input, new ThreadStart(ShowMessageInUIThread));
                    return false;
                }
            }

            return true;
        }

        private static void ShowMessageInUIThread()
        {
            //description of workItem should not exceed 32 KB
            MessageDialog.Info(WorkItemUILibraryResources.Editor_AttachmentLimit_Title, WorkItemUILibraryResources.Editor_AttachmentLimit_Message);
        }

        #region Private Methods

        private void EnableActionButton(bool enable)
        {
            isActionEnabled = enable;
            if (this.ActionChangeHandler != null)
            {
                // The callback takes no arguments; listeners read isActionEnabled to learn the new
                // state.
                this.ActionChangeHandler();
            }
        }

         private void UpdateErrorMessage(IWorkItemEditorWidget widget)
         {
            // A null widget clears the message. Otherwise the message is built from the resource
            // format and the widget's attribute label.
            ErrorMessage = widget != null ? String.Format(WorkItemUILibraryResources.LightWeightEditor_MandatoryFieldNotSetMessage, widget.ControlAttribute.Label) : null;
            if (this.ErrorMessageChangeHandler != null)
            {
                this.ErrorMessageChangeHandler();
            }
         }
    
        private void CheckIfMandatoryAttributeFieldsHaveValues()
        {
            bool actionEnabled = true;
            IWorkItemEditorWidget mandatoryCheckFailedWidget = null;
            // Only the first widget without a valid value is reported, and the loop stops there.
            // With no mandatory widgets the action is enabled and the message is cleared.
            List<IWorkItemEditorWidget> mandatoryAttributes = this.viewController.MandatoryAttributes;
            if (mandatoryAttributes != null && mandatoryAttributes.Count > 0)
            {
                foreach(IWorkItemEditorWidget mandatoryAttribute in mandatoryAttributes)
                {
                    if(!mandatoryAttribute.HasValidValue)
                    {
                        mandatoryCheckFailedWidget = mandatoryAttribute;
                        actionEnabled = false;
                        break;
                    }
                }
            }
            // Pushes the button state only when it differs from the last one sent, so repeated
            // edits do not flood the callback.
            if (this.isActionEnabled != actionEnabled)
            {
                this.EnableActionButton(actionEnabled);
            }

            if(this.previousMandatoryCheckFailedWidget != mandatoryCheckFailedWidget)
            {
                this.previousMandatoryCheckFailedWidget = mandatoryCheckFailedWidget;
                this.UpdateErrorMessage(mandatoryCheckFailedWidget);
            }
        }

        private WorkItemSummary GetCreatedWorkItem(WorkItemDTO workItem)
        {
            ProjectAreaWorkingCopy projectArea = editorData.ProjectArea;
            // Returns null when there is no DTO or no project area; PostSave then shows the
            // invalid-id error.
            if (workItem == null || projectArea == null)
            {
                return null;
            }
            WorkItemSummary createdItemSummary = new WorkItemSummary();
            createdItemSummary.ItemId = workItem.ItemId;
            AttributeEntry[] attributes = workItem.Attributes;

            // Attributes are matched by key and unknown keys are ignored. Fields whose keys are
            // absent stay at their defaults.
            if (attributes != null && attributes.Length > 0)
            {
                for (int i = 0; i < attributes.Length; i++)
                {
                    string attributeId = attributes[i].Key;

                    switch (attributeId)
                    {
                        case "projectArea":
                            createdItemSummary.ProjectArea = projectArea;
                            break;
                        case "id":
                            createdItemSummary.Id = Int32.Parse(((UIItemDTO)attributes[i].Value).Id);
                            break;
                        case "summary":
                            createdItemSummary.Summary = ((ContentDTO)attributes[i].Value).Content;
                            break;
                        case "workItemType":
                            UIItemDTO workItemType = (UIItemDTO)attributes[i].Value;
                            if (workItemType != null)
                            {
                                createdItemSummary.Type = new WorkItemType(workItemType.Id, workItemType.Label, null, projectArea);
                            }
                            break;
                        case "internalState":
                            UIItemDTO state = (UIItemDTO)attributes[i].Value;
                            if (state != null)
                            {
                                createdItemSummary.State = new State(state.Id, state.Label, null, projectArea);
                            }
                            break;
                        // The state group is written onto the State object, so it is applied only
                        // if internalState came earlier in the array.
                        case "stateGroup":
                            if (createdItemSummary.State != null)
                            {
                                createdItemSummary.State.StateGroup = Int32.Parse(((UIItemDTO)attributes[i].Value).Id);
                            }
                            break;
                        case "owner":
                            try
                            {
                                // A value that is not a ContributorDTO leaves OwnerItemId unset,
                                // and any exception while reading it is traced.
                                ContributorDTO owner = attributes[i].Value as ContributorDTO;
                                if (owner != null)
                                {
                                    createdItemSummary.OwnerItemId = owner.ItemId;
                                }
                            }
                            catch (Exception e)
                            {
                                RTCTrace.Exception(e);
                            }
                            break;
                    }
                }
            }
            return createdItemSummary;
        }

        private static bool HasValidPresentation(OpenWorkItemEditorData data)
        {
            // The presentation counts as valid when the attribute list for the project area and
            // type id is non-empty. A null list or an empty one shows the no-presentation message.
            List<DetailsAttribute> mandatoryAttributes = LightWeightWorkItemEditorPresentation.DefaultInstance.GetAttributesListForProjectArea(data.ProjectArea, data.TypeId);

            return mandatoryAttributes != null && mandatoryAttributes.Count > 0;
        }

        /// <summary>
        /// Both delegates take no arguments; handlers read isActionEnabled or ErrorMessage from the
        /// control.
        /// </summary>
        public delegate void EnabledActionChangedDelegate();
        public delegate void ErrorMessageChangedDelegate();
        #endregion
    }
}
