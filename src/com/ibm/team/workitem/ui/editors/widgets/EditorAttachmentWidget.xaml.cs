/*
 * Shows a work item's attachment links in a list box and keeps a queue of pending add and remove
 * link commands that are sent when the work item is saved. SetWidgetDataContext fills
 * AttachmentWidgetViewDataContext from the editor data's attachment-type links and empties the
 * queue. AddButtonClick uploads a chosen file in the background, then adds a list item and an
 * addLink entry to linkTreeModifiedValues. RemoveButtonClick drops the selected item and queues a
 * removeLink entry. UpdateSaveDataInEditorTab turns the queue into JSON strings through
 * GetSaveDataList and hands each one to EditorTab, so EditorTab must be assigned before any of
 * these run.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Microsoft.Win32;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.workitem.rest.dto;
using System.IO;
using com.ibm.team.workitem.ui.editors.data;
using com.ibm.team.workitem.ui.editors.presentation;
using com.ibm.team.workitem.ui.editors.tabcontrols;
using com.ibm.team.foundation.json;
using com.ibm.team.vs.@internal.service.dto;
using com.ibm.team.foundation.ui;
using com.ibm.team.workitem.ui.utils;
using System.Windows.Controls.Primitives;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.workitem.ui.resources;
using com.ibm.team.workitem.common.rest.internalrest;
using com.ibm.team.workitem.query.rest.dto;

namespace com.ibm.team.workitem.ui.editors.widgets
{
    /// <summary>
    /// Attachment widget for Editor tab.
    /// </summary>
    public partial class EditorAttachmentWidget : UserControl, IWorkItemEditorWidget
    {
        /// <summary>
        /// type of change along with changed value.
        /// </summary>
        private readonly List<Dictionary<string, string>> linkTreeModifiedValues;

        /// <summary>
        /// add file this attachment.
        /// </summary>
        /// <param name="sender">data context of addbutton.</param>
        /// <param name="e">Button click event.</param>
        private void AddButtonClick(object sender, RoutedEventArgs e)
        {
            // add an attachment as a file to the list
            OpenFileDialog attachmentOpenFileDialog = new OpenFileDialog();
            // The try only catches failures raised on the UI thread, such as reading the length of
            // a file that no longer exists; failures in the upload itself reach the completion
            // delegate instead.
            try
            {
                // ShowDialog returns a nullable bool, and only an explicit true continues, so
                // cancelling the dialog does nothing.
                bool? dialogValue = attachmentOpenFileDialog.ShowDialog();

                if (dialogValue == true)
                {
                    String fileName = attachmentOpenFileDialog.FileName;
                    if (string.IsNullOrEmpty(fileName))
                    {
                        return;
                    }

                    // FileInfo.Length throws if the file is missing, and the outer catch reports
                    // that as an upload error.
                    FileInfo fileInfo = new FileInfo(fileName);
                    long size = fileInfo.Length;
                    // 50 MB upload limit
                    if (size > 52428800L)
                    {
                        // Reached only when the size is more than 52428800 bytes (50 × 1024 ×
                        // 1024); a file of exactly 52428800 bytes is still uploaded. Nothing is
                        // queued or added to the list.
                        MessageDetails details = new MessageDetails(WorkItemUILibraryResources.Editor_Attachment_Upload_FileSizeExceeding_Message, WorkItemUILibraryResources.Editor_Attachment_Upload_FileSizeExceeding_Message_MessageId, WorkItemUILibraryResources.Editor_Attachment_Upload_FileSizeExceeding_Message_UserAction, WorkItemUILibraryResources.Editor_Attachment_Upload_FileSizeExceeding_Message_UserExplanation);
                        MessageDialog.Error(WorkItemUILibraryResources.Editor_Attachment_Upload_Error_Title, details);
                        return; 
                    }

                    // The progress dialog is owned by this widget while the upload runs.
                    ProgressMonitorDialog dialog = new ProgressMonitorDialog(this, WorkItemUILibraryResources.Editor_Add_Attachment);

                    OperationRunner<object, string> runner = new OperationRunner<object, string>(dialog);
                    // Non-blocking, so the editor stays responsive; cancellation only takes effect
                    // at the CheckCancel calls inside the work delegate.
                    runner.IsBlocking = false;
                    runner.CanCancel = true;
                    runner.Run(delegate(object nullObj, IProgressMonitor monitor)
                    {
                        try
                        {
                            // The monitor counts to 100: 10 after getting the content service, 20
                            // after the parameters are built, and 70 handed to the upload's
                            // sub-monitor, which adds up to the full 100.
                            monitor = ProgressMonitorUtil.BeginWork(monitor, WorkItemUILibraryResources.Editor_Adding_Attachment, 100);

                            var contentService = FileDownloadUtil.GetContentService(EditorTab.GetEditorData().Repository);
                            monitor.Worked(10);
                            ProgressMonitorUtil.CheckCancel(monitor);
                            AttachmentUriParams param = new AttachmentUriParams();
                            // The upload is scoped to the project area. A category is added only
                            // when the work item's category attribute holds a CategoryDTO;
                            // otherwise the category parameter stays unset.
                            param.projectId = EditorTab.GetEditorData().ProjectArea.DTO.ItemId;
                            CategoryDTO category = EditorTab.GetEditorData().GetworkItemAttributeValue("category") as CategoryDTO;
                            if (category != null)
                            {
                                param.category = category.Id;
                            }
                            monitor.Worked(20);
                            ProgressMonitorUtil.CheckCancel(monitor);
                            // Sends the selected file and returns the server's text response,
                            // which the completion delegate reads either as a JSON array or as a
                            // single item id.
                            String htmlResponse = contentService.postFile(param, new SubProgressMonitor(monitor, 70), new AttachmentFileParams() { filename = fileName });
                            ProgressMonitorUtil.CheckCancel(monitor);
                            return htmlResponse;
                        }
                        finally
                        {
                            // Done runs in finally, so the monitor is closed even when the upload
                            // throws or a cancel check stops the work.
                            monitor.Done();
                        }
                    }, null, delegate(object nullObj1, string htmlResponse, bool isCancelled, Exception exp)
                    {
                        // After a cancel, nothing is queued, listed or reported.
                        if (isCancelled)
                        {
                            return;
                        }

                        // On failure, the error is traced and shown through the shared exception
                        // handler, and neither the list nor the queue changes.
                        if (exp != null)
                        {
                            RTCTrace.Msg(TraceLevel.Error, @"Error Uploading file " + exp.Message);
                            com.ibm.team.foundation.ui.ExceptionHandler.Handle(WorkItemUILibraryResources.Editor_Attachment_Upload_Error_Title, WorkItemUILibraryResources.Editor_Attachment_Upload_ErrorMessage, exp);
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(htmlResponse))
                            {
                                // A response starting with "[" is parsed as an array; each JSON
                                // object in it gives one addLink entry and one list item from its
                                // "uuid" value, and other elements are skipped.
                                if (htmlResponse.StartsWith(@"["))
                                {
                                    JSONArray attachmentsList = JSONObject.ParseAny(new StringReader(htmlResponse)) as JSONArray;
                                    if (attachmentsList != null)
                                    {    
                                        foreach (var attachment in attachmentsList)
                                        {
                                            if (attachment is JSONObject)
                                            {
                                                // If "uuid" is missing or is not a string, a null id
                                                // is queued and stored as the item's handle.
                                                String uuid = (attachment as JSONObject)["uuid"] as String;
                                                Dictionary<string, string> link = CreateMapForSaveOperation(uuid, true);
                                                AddToLinkTreeModifiedValues(link);
                                                // The item shows the selected file name and stores
                                                // the uuid string as its handle, which
                                                // RemoveButtonClick reads back as the item id.
                                                EditorLinksTreeItem addedItem = new EditorLinksTreeItem(fileName, null, null, null, uuid);
                                                AttachmentWidgetViewDataContext.Add(addedItem);
                                            }

                                        }
                                        // Marks the page dirty once after the loop, even when the
                                        // array held no objects.
                                        EditorTab.SetPageDirty(e); 
                                    }
                                }
                                else
                                {
                                    // A response that does not start with "[" is taken as a single
                                    // attachment item id.
                                    Dictionary<string, string> link = CreateMapForSaveOperation(htmlResponse, true);
                                    AddToLinkTreeModifiedValues(link);
                                    EditorLinksTreeItem addedItem = new EditorLinksTreeItem(fileName, null, null, null, htmlResponse);
                                    AttachmentWidgetViewDataContext.Add(addedItem);
                                    EditorTab.SetPageDirty(e);                                       
                                }
                            }
                            else
                            {
                                // An empty response is reported as an upload error and nothing is
                                // queued.
                                MessageDetails details = new MessageDetails(WorkItemUILibraryResources.Editor_Attachment_Upload_ErrorMessage);
                                MessageDialog.Error(WorkItemUILibraryResources.Editor_Attachment_Upload_Error_Title, details);                                    
                            }
                        }
                    });
                }
            }
            catch (Exception exp)
            {
                // Same trace and error dialog as a failed background upload.
                RTCTrace.Msg(TraceLevel.Error, @"Error Uploading file " + exp.Message);
                com.ibm.team.foundation.ui.ExceptionHandler.Handle(WorkItemUILibraryResources.Editor_Attachment_Upload_Error_Title, WorkItemUILibraryResources.Editor_Attachment_Upload_ErrorMessage, exp);
            }
        }

        /// <summary>
        /// Navigates to the document link in the browser.
        /// </summary>
        /// <param name="sender">Datacontext of sender.</param>
        /// <param name="e">Routed Event Args.</param>
        private void LinkUriText_Click(object sender, RoutedEventArgs e)
        {
            // Only a Hyperlink sender is handled; any other sender is ignored.
            Hyperlink linkSelected = sender as Hyperlink;
            if (linkSelected == null)
            {
                return;
            }

            // The busy cursor is set here and is not reset in this method.
            linkSelected.Cursor = Cursors.AppStarting;
            Uri webUrl = linkSelected.NavigateUri;
            AttachmentDTO attachment = linkSelected.Tag as AttachmentDTO;

            try
            {
                // A Tag holding an AttachmentDTO downloads the file from the repository. Otherwise
                // the link's NavigateUri opens in the web UI, and when both are null nothing
                // happens.
                if (attachment == null)
                {
                    if (webUrl != null)
                    {
                        WorkItemClientUIEnvironment.CurrentWorkItemWebUIProvider.OpenWebURL(webUrl);
                    }
                }
                else
                {
                    FileDownloadUtil.DownloadFileUsingAttachmentDto(sender as DependencyObject, EditorTab.GetEditorData().Repository, attachment);
                }
            }
            catch (Exception exp)
            {                
                // Open and download failures are only traced; the user sees no message.
                RTCTrace.Msg(TraceLevel.Error, exp.Message);                
            }
        }

        /// <summary>
        /// Remove the file from the list.
        /// </summary>
        /// <param name="sender">Removebutton's datacontext.</param>
        /// <param name="e">Removebutton's routedeventargs.</param>
        private void RemoveButtonClick(object sender, RoutedEventArgs e)
        {           
            // remove from list
            EditorLinksTreeItem deletedSelection = AttachmentListBox.SelectedItem as EditorLinksTreeItem;            

            // Items with a null handle are ignored without a trace. This includes loaded links
            // whose target was not an AttachmentDTO.
            if (deletedSelection != null && deletedSelection.Handle != null)
            {
                try
                {
                    // Loaded items hold an AttachmentDTO, which gives its ItemId, and newly
                    // uploaded items hold the uuid string itself; any other handle leaves the id
                    // empty and only an error is traced.
                    string itemId = string.Empty;
                    if (deletedSelection.Handle is AttachmentDTO)
                    {
                        itemId = (deletedSelection.Handle as AttachmentDTO).ItemId;
                    }
                    else if (deletedSelection.Handle is String)
                    {
                        itemId = deletedSelection.Handle as String;
                    }

                    if (!string.IsNullOrEmpty(itemId))
                    {
                        // Removing an item uploaded in the same session queues a removeLink after
                        // its addLink. Both entries stay in the queue and are sent in that order.
                        Dictionary<string, string> link = CreateMapForSaveOperation(itemId, false);
                        AddToLinkTreeModifiedValues(link);
                        // The item leaves the list only after its removeLink is queued, so a
                        // failure while queuing keeps it visible.
                        AttachmentWidgetViewDataContext.Remove(deletedSelection);
                        EditorTab.SetPageDirty(e);
                    }
                    else
                    {
                        RTCTrace.Msg(TraceLevel.Error, @"Attachment remove failed as the attachment item id is empty");
                    }
                }
                catch (Exception expWhileAttachmentRemove)
                {
                    RTCTrace.Msg(TraceLevel.Error, @"Error during attachment remove operation" + expWhileAttachmentRemove.Message);
                }
            }
        }
        /// <summary>
        /// Data context for attachment widget
        /// </summary>
        private ObservableCollection<EditorLinksTreeItem> AttachmentWidgetViewDataContext;
        /// <summary>
        /// Constructor
        /// </summary>
        public EditorAttachmentWidget()
        {
            // The named controls used below exist only after InitializeComponent.
            InitializeComponent();

            // Remove starts disabled and is enabled only through the selection handler.
            RemoveButton.IsEnabled = false;
            AttachmentWidgetViewDataContext = new ObservableCollection<EditorLinksTreeItem>();
            // The list box binds to this collection, so adding to it or removing from it updates
            // the display directly.
            AttachmentListBox.DataContext = AttachmentWidgetViewDataContext;
            linkTreeModifiedValues = new List<Dictionary<string, string>>();
        }

        #region IWorkItemEditorWidget Members

        /// <summary>
        /// Subscribe to all the events.
        /// </summary>
        public void SubscribeToEvents()
        {
            // Without this subscription the Remove button stays disabled, because only this
            // handler enables it.
            AttachmentListBox.SelectionChanged += AttachmentListBox_SelectionChanged;
        }

        /// <summary>
        /// Attachment listbox selection changed event
        /// </summary>
        /// <param name="sender">current attachmentListBox object</param>
        /// <param name="e">Selection changed event arguments</param>
        private void AttachmentListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Enabled exactly while an item is selected.
            RemoveButton.IsEnabled = !(AttachmentListBox.SelectedItem == null);
        }

        /// <summary>
        /// UnSubscribe to all of the events.
        /// </summary>
        public void UnSubscribeToEvents()
        {
            AttachmentListBox.SelectionChanged -= AttachmentListBox_SelectionChanged;
            
        }

        /// <summary>
        /// This method check the whether the widget is displaying icon
        /// </summary>
        /// <returns></returns>
        public bool HasIconDisplay()
        {
            return false;
        }

        /// <summary>
        /// Setting defult value for the editor widget
        /// </summary>
        /// <param name="context">context value</param>
        public virtual void SetWidgetDataContext(object context)
        {            
            // Both the displayed list and the pending queue are reset, so reloading throws away
            // unsaved adds and removes.
            RemoveButton.IsEnabled = false;
            AttachmentWidgetViewDataContext.Clear();
            linkTreeModifiedValues.Clear();

            // The context argument is not read; the links come from the editor tab's data.
            List<EditorLinksDataFields> linkDataFields = EditorTab.GetEditorData().GetWorkItemLinkDataList();
            if (linkDataFields != null)
            {
                foreach (EditorLinksDataFields linkDataField in linkDataFields)
                {
                    // Only link groups with the attachment link type id are listed; all others are
                    // skipped.
                    if (linkDataField.Id != null && linkDataField.Id.Equals("com.ibm.team.workitem.linktype.attachment"))
                    {
                        List<LinkData> linkDataList = linkDataField.LinkDataList;
                        if (linkDataList != null)
                        {
                            foreach (LinkData linkData in linkDataList)
                            {
                                // Weburi is used first and Url second. A value that is not an
                                // absolute URI makes the Uri constructor throw, and that exception
                                // leaves this method.
                                System.Uri webUrl = linkData.Weburi != null ? new Uri(linkData.Weburi) : null;
                                if (webUrl == null)
                                    webUrl = linkData.Url != null ? new Uri(linkData.Url) : null;
                                string displayName = linkData.Comment;
                                AttachmentDTO attachment = linkData.Target as AttachmentDTO;
                                if (attachment != null)
                                {
                                    // Attachment targets show the link comment and the attachment
                                    // Id through a resource format string; other targets show the
                                    // comment alone.
                                    displayName = string.Format(WorkItemUILibraryResources.WI_HISTORY_DAY_DISPLAY_FORMAT, linkData.Comment, attachment.Id);
                                }

                                // The link's own icon is used first and the link group's icon
                                // second. The handle is the AttachmentDTO, or null when the target
                                // is not one.
                                EditorLinksTreeItem linkTreeItem = new EditorLinksTreeItem(displayName, linkData.IconUri ?? linkDataField.IconUrl, webUrl, null, attachment);
                                AttachmentWidgetViewDataContext.Add(linkTreeItem);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Setting the exist value for the widget context.
        /// </summary>
        /// <param name="context">context object.</param>
        public virtual void SetWidgetCurrentValue(object context)
        {
            // Events are detached during the reset and attached again afterwards.
            UnSubscribeToEvents();
            // The value counts as set no matter how many attachments are listed, and clearing the
            // queue makes the current list the baseline for later changes.
            this.IsValueSet = true;
            linkTreeModifiedValues.Clear();
            SubscribeToEvents();
        }

        /// <summary>
        /// Setting the modified value for the widget context.
        /// </summary>
        /// <param name="context">Context value.</param>
        public void SetWidgetModifiedValue(object context)
        {
        }

        /// <summary>
        /// Updating the save data in the editor class.
        /// </summary>
        public virtual void UpdateSaveDataInEditorTab()
        {
            // GetSaveDataList returns null when nothing is pending, which skips the loop.
            String[] saveDatas = this.GetSaveDataList();
            if (saveDatas != null && saveDatas.Length > 0)
            {
                foreach (String saveData in saveDatas)
                {
                    // Each command goes out in queue order. The queue is not cleared here; only
                    // SetWidgetDataContext and SetWidgetCurrentValue clear it.
                    EditorTab.UpdateSaveLinksData(saveData);
                }
            }
        }
        #endregion

        #region IWorkItemEditorUIAttribute Members
        
        /// <summary>
        /// Editor tab object
        /// </summary>
        public IWorkItemEditorTab EditorTab { get; set; }

        /// <summary>
        /// Unique identifier for the editor widget corresponding to the IAttribute object
        /// </summary>
        public string AttributeIdentifier { get; set; }

        /// <summary>
        /// Unique identifier for the editor widget
        /// </summary>
        public string WidgetIdentifier { get; set; }

        /// <summary>
        /// Specifies if the widget data is modified
        /// </summary>
        public bool IsModified { get; set; }

        /// <summary>
        /// Specifies if the exist and widget has same data
        /// </summary>
        public bool IsValueSet { get; set; }
        
        /// <summary>
        /// Label Container
        /// </summary>
        public TextBlock LabelContainer { get; set; }

        /// <summary>
        /// Control Attribute object
        /// </summary>
        public DetailsAttribute ControlAttribute { get; set; }

        /// <summary>
        /// Message Board
        /// </summary>
        public TextBlock MessageBoard { get; set; }

        /// <summary>
        /// Has Valid value
        /// </summary>
        public bool HasValidValue
        {
            get
            {
                // Valid when at least one attachment is listed, whether it was loaded or newly
                // added.
                return (AttachmentWidgetViewDataContext != null && AttachmentWidgetViewDataContext.Count > 0);
            }
        }

        /// <summary>
        /// Specifies if the lable is attached in horizontal/Vertical alignment
        /// </summary>
        /// <returns>false</returns>
        public virtual bool IsLabelOrientationHorizontal()
        {
            return false;
        }

        /// <summary>
        /// Cleanup subscribers.
        /// </summary>
        public void CleanUp()
        {
            // Cleanup only detaches the SelectionChanged handler.
            UnSubscribeToEvents();
        }
        #endregion

        /// <summary>
        /// Gets a map for the save operation to be performed for this widget.
        /// </summary>
        /// <param name="itemId">Item Id of the Attachment to add or remove.</param>
        /// <param name="isAddTrue">Flag to indicate which operation is to be performed -- true for addLink, false for removeLink.</param>
        /// <returns>Map containing the command and parameters for the REST API to be fired on save.</returns>
        static Dictionary<string, string> CreateMapForSaveOperation(string itemId, bool isAddTrue)
        {
            // The result always has three keys. For example, ("x1", false) gives cmd=removeLink,
            // type=com.ibm.team.workitem.linktype.attachment and itemId=x1.
            Dictionary<string, string> attachment = new Dictionary<string, string>();
            if (isAddTrue)
            {
                attachment.Add("cmd", "addLink");
            }
            else
            {
                attachment.Add("cmd", "removeLink");
            }
            attachment.Add("type", "com.ibm.team.workitem.linktype.attachment");
            attachment.Add("itemId", itemId);
            return attachment;
        }

        /// <summary>
        /// Add link data in the LinkTreeModifiedvalues list.
        /// </summary>
        /// <param name="linkgroup">Link data information.</param>
        void AddToLinkTreeModifiedValues(Dictionary<string, string> linkgroup)
        {
            // Contains compares dictionaries by reference, and every caller passes a newly built
            // map, so the check does not match and the map is appended; queuing the same id twice
            // gives two entries.
            if (linkTreeModifiedValues.Contains(linkgroup))
            {
                linkTreeModifiedValues.Remove(linkgroup);
            }
            linkTreeModifiedValues.Add(linkgroup);
        }

        /// <summary>
        /// Gets the Data to be saved as JSON strings packaged in an array.
        /// </summary>
        /// <returns>JSON Strings packaged in an array or Null.</returns>
        string[] GetSaveDataList()
        {
            if (linkTreeModifiedValues != null && linkTreeModifiedValues.Count > 0)
            {
                // Null or empty maps are skipped, which leaves the matching trailing slots null.
                // Maps from CreateMapForSaveOperation always have three entries, so each slot is
                // filled.
                string[] saveDatas = new string[linkTreeModifiedValues.Count];
                int count = 0;
                foreach (Dictionary<string, string> link in linkTreeModifiedValues)
                {
                    if (link != null && link.Count > 0)
                    {
                        ICollection<string> keys = link.Keys;
                        JSONObject jsonObject = new JSONObject();
                        foreach (string key in keys)
                        {
                            jsonObject.Put(key, link[key]);
                        }

                        // Each map becomes one JSON object with the keys cmd, type and itemId,
                        // copied from the dictionary.
                        saveDatas[count++] = jsonObject.ToString(false);
                    }
                }
                return saveDatas;
            }
            // Returning null instead of an empty array is how UpdateSaveDataInEditorTab learns
            // that nothing is pending.
            return null;
        }
    }
}
