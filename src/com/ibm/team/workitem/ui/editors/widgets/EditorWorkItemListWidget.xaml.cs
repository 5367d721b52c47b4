/*
 * Shows and edits a list-valued work item attribute as a list box of linked work items, kept
 * sorted by numeric work item ID. AddToDataContext is the single route into the bound observable
 * collection: it skips duplicate IDs and rebuilds the collection in sorted order. After the user
 * adds or removes items, UpdateSaveData writes every listed item's ItemId into a JSON array
 * string, passes it to the editor tab, and the page is marked dirty. SetWidgetCurrentValue loads
 * stored values without touching save data, while SetWidgetModifiedValue adds values, rewrites
 * save data and marks the page dirty. EditorTab must be set before the buttons or loaders run,
 * because they all read editor data from it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using com.ibm.team.process.common;
using com.ibm.team.repository.common;
using com.ibm.team.workitem.common.wrapper;
using com.ibm.team.workitem.query.rest.dto;
using com.ibm.team.workitem.rest.dto;
using com.ibm.team.workitem.common.web.location;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.workitem.ui.editors.utils;
using com.ibm.team.workitem.common.web;
using com.ibm.team.workitem.ui.wrappers;
using com.ibm.team.workitem.ui.resources;
using com.ibm.team.workitem.ui.editors.tabcontrols;
using com.ibm.team.workitem.ui.editors.presentation;
using System.Collections.ObjectModel;
using ListDTO = com.ibm.team.workitem.rest.dto.ListDTO;

namespace com.ibm.team.workitem.ui.editors.widgets
{
    /// <summary>
    /// Interaction logic for EditorWorkItemListWidget.xaml
    /// </summary>
    public partial class EditorWorkItemListWidget : System.Windows.Controls.UserControl, IWorkItemEditorWidget
    {
        #region WidgetData

        public System.Windows.Controls.TextBlock MessageBoard { set; get; }
        public System.Windows.Controls.TextBlock LabelContainer { set; get; }
        public bool IsModified { set; get; }

        public bool IsValueSet { set; get; }

        /// <summary>
        /// Provides the editor tab associated with this widget
        /// </summary>
        public IWorkItemEditorTab EditorTab { set; get; }
        /// <summary>
        /// identifier of the work item attribute
        /// </summary>
        public string AttributeIdentifier { set; get; }

        /// <summary>
        /// identifier of this widget
        /// </summary>
        public string WidgetIdentifier { set; get; }


        /// <summary>
        /// gets the control attribute containing the control xml  element attributes
        /// </summary>
        public DetailsAttribute ControlAttribute { set; get; }


        /// <summary>
        /// True only when the list holds at least one item.
        /// </summary>
        public bool HasValidValue
        {
            get
            {
                return (widgetViewDataContext != null && widgetViewDataContext.Count > 0);
            }

        }

        /// <summary>
        /// Bound once as the list box DataContext in the constructor, so it is only ever cleared
        /// and refilled. Assigning a new collection to this field would leave the list box showing
        /// the old one.
        /// </summary>
        ObservableCollection<WorkitemListDisplayItem> widgetViewDataContext = null;



        #endregion


        #region WidgetMethodsOverrides

        public EditorWorkItemListWidget()
        {
            this.InitializeComponent();
            widgetViewDataContext = new ObservableCollection<WorkitemListDisplayItem>();
            this.WidgetListBox.DataContext = widgetViewDataContext;
            // Nothing is selected yet. The selection handler that turns this button on is attached
            // only by SubscribeToEvents.
            this.RemoveButton.IsEnabled = false;
        }

        /// <summary>
        /// Opens the modal work item selection dialog for the editor's project area. On OK, each
        /// chosen summary becomes a display item, and duplicates are dropped by AddToDataContext.
        /// Save data is rewritten once for the whole batch before the page is marked dirty.
        /// Exceptions are traced and swallowed, so items added before a failure stay in the list.
        /// </summary>
        private void AddButton_Click(object sender, RoutedEventArgs e)
        {
            //-opens a dialog so as to select work items
            //-sort the items based on wrapper
            //-updates the editor tab
            //-sets the page as dirty
            try
            {
                ProjectAreaWorkingCopy iProject = EditorTab.GetEditorData().ProjectArea;
                com.ibm.team.workitem.ui.dialogs.workitemselection.WorkItemSelectionDialog selectionDialog = new com.ibm.team.workitem.ui.dialogs.workitemselection.WorkItemSelectionDialog(this, iProject, true);

                com.ibm.team.foundation.ui.wpf.WPFUtil.ShowModalDialog(selectionDialog);

                // DialogResult is a bool?, so both false and null count as cancelled.
                if (selectionDialog.DialogResult == true)
                {
                    List<com.ibm.team.workitem.ui.explorer.attributes.WorkItemSummary> workItemSummaryList = selectionDialog.GetResults();
                    if (workItemSummaryList != null)
                    {

                        foreach (com.ibm.team.workitem.ui.explorer.attributes.WorkItemSummary workItemSummary in workItemSummaryList)
                        {
                            // The project area's Parent serves as the repository, from which the
                            // item takes its repository URI and builds its web link.
                            WorkitemListDisplayItem dispDTO = new WorkitemListDisplayItem(iProject.Parent, workItemSummary.ItemId, workItemSummary.Summary, workItemSummary.Id);
                            AddToDataContext(dispDTO);
                        }


                        UpdateSaveData();


                        // Runs even when every chosen item was already listed.
                        EditorTab.SetPageDirty(e);
                    }
                }
            }
            catch (Exception exception)
            {
                RTCTrace.Msg(TraceLevel.Error, "Error during add EditorWorkItemListWidget:AddButtonClick " + exception.Message);
            }

        }


        /// <summary>
        /// Sends the ItemId strings, not the numeric WorkItemID, in the current sorted order. An
        /// empty list still sends an empty JSON array, so removing the last item is saved as well.
        /// </summary>
        private void UpdateSaveData()
        {
            //updates the savedata
            com.ibm.team.foundation.json.JSONArray jsonArray = new com.ibm.team.foundation.json.JSONArray();
            if (widgetViewDataContext.Count > 0)
            {
                foreach (WorkitemListDisplayItem itemInWrapArr in widgetViewDataContext)
                {
                    jsonArray.Add(itemInWrapArr.WorkItemItemID);
                }

            }
            EditorTab.UpdateSaveAttributeData(AttributeIdentifier, jsonArray.ToString());

        }


        /// <summary>
        /// Removes only the single selected item and then rewrites the save data from what is left.
        /// </summary>
        private void RemoveButton_Click(object sender, RoutedEventArgs e)
        {
            //-removes the items from the list box
            //-updates the editor tab with the new data
            //-sets the page is dirty
            object item = this.WidgetListBox.SelectedItem;
            if (item != null)
            {
                if (item as WorkitemListDisplayItem != null)
                {
                    widgetViewDataContext.Remove(item as WorkitemListDisplayItem);

                    UpdateSaveData();
                }

                EditorTab.SetPageDirty(e);
            }
        }

        /// <summary>
        /// EditorWorkItemListWidget's  public method for handling Click events of  all hypelinks widget.
        /// Opens the url present in the hyper link.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WidgetHyperlink_Click(object sender, RoutedEventArgs e)
        {
            // Only Hyperlink senders are handled. Navigation is done by FlowDocumentLinksHandler,
            // and its errors are traced instead of reaching the UI.
            Hyperlink hyperLink = sender as Hyperlink;
            if (hyperLink == null)
            {
                return;
            }
            try
            {
                FlowDocumentLinksHandler.OnHyperLinkClickOnFlowDocument(sender, e);
            }
            catch (Exception exception)
            {
                RTCTrace.Msg(TraceLevel.Error, exception.Message);
            }
        }


        /// <summary>
        /// AddToDataContext - updates new items in the list and updates the ui
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
        private WorkitemListDisplayItem AddToDataContext(WorkitemListDisplayItem dto)
        {
            //loads existing values
            List<WorkitemListDisplayItem> resultArr = widgetViewDataContext.ToList();
            //ON ADD : Check if the item already exist 
            WorkitemListDisplayItem retObj = resultArr.Find(item => item.WorkItemID == dto.WorkItemID);
            // Returns null and changes nothing when an item with the same numeric WorkItemID is
            // already listed; otherwise it returns dto.
            if (retObj != null)
            {
                //already exist , ignore and return null
                if (retObj.WorkItemID == dto.WorkItemID) //id exists
                {
                    return null;
                }
            }
            // Appends to a copy, sorts ascending by WorkItemID, then clears and refills the bound
            // collection so the list box shows sorted order. For example, a list of 12 and 40 plus
            // a new 25 becomes 12, 25, 40.
            resultArr.Add(dto);

            resultArr.Sort(new WorkitemListDisplayItemComparer());

            widgetViewDataContext.Clear();

            foreach (WorkitemListDisplayItem item in resultArr)
            {
                widgetViewDataContext.Add(item);
            }



            return dto;
        }

        /// <summary>
        /// WidgetListBox_SelectionChanged - enables the remove button if some item is selected
        /// disables the remove button if no item is selected
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void WidgetListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Fires only while SubscribeToEvents is in effect, so selections made during loading
            // do not change the button.
            RemoveButton.IsEnabled = WidgetListBox.SelectedItem != null;

        }

        /// <summary>
        /// GetWrapperObject - gets a work item wrappers from workitem list data transfer objects
        /// </summary>
        /// <param name="workItem"></param>
        /// <param name="teamRepository"></param>
        /// <returns></returns>
        private static WorkitemListDisplayItem GetWrapperObject(WorkItemDTO workItem, ITeamRepository teamRepository)
        {
            // A list of strings that define the ids or unique names of the attributes to fetch
            AttributeEntry[] attributeEntries = workItem.Attributes;
            // Reads only the "summary" and "id" attribute entries and ignores the rest. A missing
            // summary stays null and a missing id stays 0. For example, entries summary "Fix
            // login" and id "42" yield item 42 with summary "Fix login".
            String summaryStr = null;
            int id = 0;
            if (attributeEntries != null && attributeEntries.Length > 0)
            {
                for (int i = 0; i < attributeEntries.Length; i++)
                {
                    string key = attributeEntries[i].Key;

                    switch (key)
                    {
                        case "summary":
                            {
                                // The value must be a ContentDTO, or the cast throws. The caller's
                                // catch then ends the whole load.
                                summaryStr = ((ContentDTO)attributeEntries[i].Value).Content;
                            }
                            break;
                        case "id":
                            {
                               UIItemDTO uiItemTdo = (UIItemDTO)attributeEntries[i].Value;
                                if(null != uiItemTdo)
                                {
                                    // Int32.Parse throws on non-numeric text, which likewise ends
                                    // the caller's load loop.
                                    id = Int32.Parse(uiItemTdo.Id);
                                }
                                
                                break;
                            }
                    }

                }
            }
            // A new item is always created, even when neither attribute was found.
            WorkitemListDisplayItem wDisplay = new WorkitemListDisplayItem(teamRepository, workItem.ItemId, summaryStr, id); 
            return wDisplay;
        }

        #endregion

        #region WidgetEventHandlerAPIs

        public void SubscribeToEvents()
        {
            // Subscribe and unsubscribe build separate delegates for the same method and instance.
            // These compare equal, so the removal detaches the handler.
            this.WidgetListBox.SelectionChanged += new SelectionChangedEventHandler(WidgetListBox_SelectionChanged);
        }

        public void UnSubscribeToEvents()
        {
            this.WidgetListBox.SelectionChanged -= new SelectionChangedEventHandler(WidgetListBox_SelectionChanged);
        }



        #endregion


        #region WidgetDisplayAPIs


        public bool HasIconDisplay()
        {
            return false;
        }

        /// <summary>
        /// Ignores the context and only marks the value as set; list content comes from
        /// SetWidgetCurrentValue.
        /// </summary>
        public virtual void SetWidgetDataContext(Object context)
        {
            this.IsValueSet = true;
        }

        /// <summary>
        /// Replaces the list with the stored value: the collection is cleared and each ListDTO
        /// element is converted and added. IsValueSet ends true only when at least one element was
        /// present. The handler is detached during the rebuild, and save data and dirty state are
        /// left alone.
        /// </summary>
        public virtual void SetWidgetCurrentValue(Object context)
        {
            //Initialize datacontext with self handlng events intact
            UnSubscribeToEvents();
            IsValueSet = false;
            this.widgetViewDataContext.Clear();
            try
            {
                ITeamRepository teamRepository = EditorTab.GetEditorData().Repository;
                //Transform array context based on Uuid
                ListDTO listDto = context as ListDTO;
                if (listDto != null)
                {
                    // Items must be an object[]. Any other collection type is treated as empty.
                    object[] contexts = listDto.Items as object[];
                    if (contexts != null && contexts.Length > 0)
                    {

                        foreach (object contextObj in contexts)
                        {
                            WorkitemListDisplayItem dispDTO = GetWrapperObject(contextObj as WorkItemDTO,teamRepository);
                            if (dispDTO != null)
                            {
                                AddToDataContext(dispDTO);
                            }
                        }
                        this.IsValueSet = true;
                    }
                }
            }
            catch (Exception exception)
            {
                RTCTrace.Msg(TraceLevel.Error, "Error while setting work item value EditorWorkItemListWidget:SetWidgetCurrentValue" + exception.Message);
            }

            SubscribeToEvents();
        }

        /// <summary>
        /// Unlike SetWidgetCurrentValue, this does not clear the list, so incoming items merge with
        /// those already shown and duplicates are skipped. Save data is then rewritten, and the
        /// page is marked dirty and modified. An empty or non-list context leaves IsValueSet false
        /// and the page untouched.
        /// </summary>
        public void SetWidgetModifiedValue(Object context)
        {
            //Initialize datacontext with self handlng events intact
            UnSubscribeToEvents();
            IsValueSet = false;

            try
            {
                ITeamRepository teamRepository = EditorTab.GetEditorData().Repository;
                //Transform array context based on Uuid
                ListDTO listDto = context as ListDTO;
                if (listDto != null)
                {
                    object[] contexts = listDto.Items as object[];
                    if (contexts != null && contexts.Length > 0)
                    {

                        foreach (object contextObj in contexts)
                        {
                            WorkitemListDisplayItem dispDTO = GetWrapperObject(contextObj as WorkItemDTO, teamRepository);
                            if (dispDTO != null)
                            {
                                AddToDataContext(dispDTO);
                            }
                        }

                        UpdateSaveData();

                        // No UI event exists on this path, so a fresh EventArgs is passed.
                        EditorTab.SetPageDirty(new EventArgs());
                        IsModified = true;
                        IsValueSet = true;
                    }
                }
            }
            catch (Exception exception)
            {
                RTCTrace.Msg(TraceLevel.Error, "Error while setting work item value EditorWorkItemListWidget:SetWidgetCurrentValue" + exception.Message);
            }

            SubscribeToEvents();

        }

        /// <summary>
        /// Left empty because UpdateSaveData pushes save data on every change.
        /// </summary>
        public virtual void UpdateSaveDataInEditorTab()
        {

        }


        public virtual bool IsLabelOrientationHorizontal()
        {
            return false;
        }
        /// <summary>
        /// Detaches the selection handler so the list box no longer calls back into this widget.
        /// </summary>
        public void CleanUp()
        {
            UnSubscribeToEvents();
        }

        #endregion

    }
}
