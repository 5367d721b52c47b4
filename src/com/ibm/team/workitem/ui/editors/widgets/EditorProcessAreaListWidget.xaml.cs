/*
 * Edits a work item attribute that holds a list of project or team areas, shown in a list box
 * bound to an observable collection of item DTOs. Items come either from a ListDTO passed in by
 * the editor or from a process area picker dialog opened by the Add button. Each change to the
 * collection is serialized at once into a JSON array of item ids and handed to the editor tab as
 * save data, so the tab's copy follows the list box after every add, remove or modified value.
 * AddToDataContext is the only path that inserts into the collection, and it drops any duplicate
 * id. The selection-changed handler is detached while a value is loaded and attached again
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.workitem.ui.editors.tabcontrols;
using com.ibm.team.workitem.ui.resources;
using com.ibm.team.vs.@internal.service.dto;
using com.ibm.team.workitem.ui.editors.presentation;
using com.ibm.team.process.ui.dialogs.processareapicker;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.common;
using com.ibm.team.workitem.query.rest.dto;
using System.Diagnostics;
using com.ibm.team.foundation.json;
using com.ibm.team.workitem.rest.dto;
using ListDTO = com.ibm.team.workitem.rest.dto.ListDTO;
using Repository = com.ibm.team.repository.client.internalimpl.TeamRepository;

namespace com.ibm.team.workitem.ui.editors.widgets
{
    /// <summary>
    /// Interaction logic for EditorProcessAreaListWidget.xaml
    /// </summary>
    public partial class EditorProcessAreaListWidget : UserControl, IWorkItemEditorWidget
    {
        /// <summary>
        /// Backing store for the list box. Every add and remove goes through this collection, and
        /// UpdateSaveData builds the saved id array from it in display order.
        /// </summary>
        private ObservableCollection<UIItemDTO> widgetViewDataContext;

        public EditorProcessAreaListWidget()
        {
            InitializeComponent();
            widgetViewDataContext = new ObservableCollection<UIItemDTO>();
            // The list box takes the collection as its data context, so adding or removing items
            // updates the display without further calls.
            this.WidgetListBox.DataContext = widgetViewDataContext;
            // Remove stays disabled until the selection handler sees a selected item.
            RemoveButton.IsEnabled = false;

        }

        #region Event handler methods

        /// <summary>
        /// Event handler for Add button - Add a new item to the widgetValues data context
        ///                                and the list box
        /// </summary>
        private void AddButton_Click(object sender, RoutedEventArgs e)
        {
            RTCTrace.Msg(TraceLevel.Verbose, "EditorProcessAreaListWidget : Entering AddButton_Click");
            // Without a tab or its editor data there is no repository for the picker and nowhere
            // to save to, so the click does nothing.
            if (this.EditorTab == null || this.EditorTab.GetEditorData() == null)
            {
                return;
            }
            try
            {
                UIItemDTO value= null;
                // A widget identified as "projectAreaList" uses the picker form that offers
                // project areas only. Any other identifier gets the repository-based picker that
                // can also return a team area.
                bool isStandardProcess = !("projectAreaList".Equals(WidgetIdentifier));
                ProcessAreaPickerDialog processAreaPickerDialog = null;
                if(isStandardProcess){
                    processAreaPickerDialog = new ProcessAreaPickerDialog(this, this.EditorTab.GetEditorData().Repository, true);
                }else{
                    processAreaPickerDialog = new ProcessAreaPickerDialog(this, false, WorkItemUILibraryResources.SelectProjectArea, WorkItemUILibraryResources.SelectProjectAreaMessage);
                }
                WPFUtil.ShowModalDialog(processAreaPickerDialog);

                // DialogResult is a nullable bool, so a closed or cancelled dialog (null or false)
                // adds nothing.
                if (processAreaPickerDialog.DialogResult == true)
                {
                    ProjectAreaWorkingCopy projectArea = processAreaPickerDialog.SelectedProjectArea;
                    TeamAreaWorkingCopy areaId = processAreaPickerDialog.SelectedTeamArea;
                    if (projectArea != null)
                    {
                        UIItemDTO uiItem = new UIItemDTO
                        {
                            Id = projectArea.DTO.ItemId,
                            Label = projectArea.DisplayName,
                            IsArchived = projectArea.DTO.Archived
                        };
                        // When the picker returns both a project and a team area, both are added,
                        // and the save runs if either of them was new.
                        value = AddToDataContext(uiItem);
                    }
                    if (areaId != null)
                    {
                        UIItemDTO uiItem = new UIItemDTO
                        {
                            Id = areaId.ItemId,
                            Label = areaId.Name,
                            IsArchived = false
                        };
                        // The null-coalescing keeps the project area result when the team area
                        // turns out to be a duplicate. For example, a new project area plus an
                        // already listed team area still leaves value non-null, and the save runs.
                        value = AddToDataContext(uiItem) ?? value;
                    }
                    // A null value means every picked area was already in the list, so the save
                    // data and dirty state stay untouched.
                    if (value != null)
                    {
                        UpdateSaveData();
                        EditorTab.SetPageDirty(e);
                    }
                }
                RTCTrace.Msg(TraceLevel.Verbose, "EditorProcessAreaListWidget : Exiting AddButton_Click");
            }catch(Exception ex)
            {
                RTCTrace.Msg(TraceLevel.Error, "Error during add EditorProcessAreaListWidget:AddButtonClick " + ex.Message);
            }            
        }

        /// <summary>
        /// Returns the added DTO, or null when an item with the same Id is already present. For
        /// example, with ids A and B listed, adding B returns null and leaves the list as it was,
        /// while adding C appends it and returns it. The search runs over a snapshot list, so the
        /// collection is not changed while it is being scanned.
        /// </summary>
        private UIItemDTO AddToDataContext(UIItemDTO dto)
        {
            List<UIItemDTO> list = widgetViewDataContext.ToList<UIItemDTO>() ;
            UIItemDTO existing = list.Find(delegate(UIItemDTO item)
            {
                return item.Id == dto.Id;
            });
            // Ids are compared with ==, so whether two items match depends on how the Id type
            // defines equality.
            if( existing!=null && existing.Id == dto.Id){
                 return null;
             }else{
                 widgetViewDataContext.Add(dto);
             }
            return dto;
        }

        /// <summary>
        /// Event handler for Remove button - Removes the selected item from the
        ///                                widgetValues data context and updates the
        ///                                list box
        /// </summary>
        private void RemoveButton_Click(object sender, RoutedEventArgs e)
        {
            object selectedItem = this.WidgetListBox.SelectedItem;
            if (selectedItem != null)
            {
                UIItemDTO strIdent = selectedItem as UIItemDTO;
                if (strIdent != null)
                {
                        widgetViewDataContext.Remove(strIdent);
                        UpdateSaveData();
                }
                // The page is marked dirty for any non-null selection; the save data is rebuilt
                // only when the selection was a DTO that was actually removed.
                EditorTab.SetPageDirty(e);
            }
        }

        /// <summary>
        /// Helper method to update the Editor's save data value for the specific attribute with
        /// the current values in the list
        /// </summary>
        private void UpdateSaveData()
        {
            // The array is always written, even when the collection is empty, so removing the last
            // item saves an empty array and does not leave the old ids behind.
            JSONArray uiItemDTOs = new JSONArray();
            if (widgetViewDataContext.Count > 0)
            {
                foreach (UIItemDTO uiItem in widgetViewDataContext)
                {
                    uiItemDTOs.Add(uiItem.Id);
                }
            }
            // The whole list is written on every call rather than the change alone, so the tab
            // always holds the full current set of ids in list order.
            EditorTab.UpdateSaveAttributeData(AttributeIdentifier, uiItemDTOs.ToString());
        }

        private void WidgetListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Keeps Remove usable exactly when something is selected, including after the selected
            // item has been removed and the selection becomes null.
            RemoveButton.IsEnabled = !(WidgetListBox.SelectedItem == null);
        }
        #endregion

        #region Internal helpers
        
        /// <summary>
        /// Paired with UnSubscribeToEvents. The set-value methods call the two in that order around
        /// loading, so the handler stays attached once and is not added twice.
        /// </summary>
        public void SubscribeToEvents()
        {
            WidgetListBox.SelectionChanged += new SelectionChangedEventHandler(WidgetListBox_SelectionChanged);
        }

        public void UnSubscribeToEvents()
        {
            WidgetListBox.SelectionChanged -= new SelectionChangedEventHandler(WidgetListBox_SelectionChanged);
        }
        #endregion

        #region IWorkItemEditorWidget Members

        /// <summary>
        /// IWorkItemEditorWidget.HasIconDisplay
        /// </summary>
        public bool HasIconDisplay()
        {
            return false;
        }

        /// <summary>
        /// IWorkItemEditorWidget.SetWidgetDataContext( Object )
        /// </summary>
        public virtual void SetWidgetDataContext(Object context)
        {
            this.IsValueSet = true;
        }

        /// <summary>
        /// IWorkItemEditorWidget.SetWidgetCurrentValue( Object )
        /// </summary>
        public virtual void SetWidgetCurrentValue(Object context)
        {
            // The handler is detached while the collection is cleared and refilled, so selection
            // changes caused by loading do not run it. It is attached again at the end, even if
            // loading failed.
            UnSubscribeToEvents();
            this.widgetViewDataContext.Clear();
            this.IsValueSet = true;
            try
            {
                    Repository repository = (Repository)this.EditorTab.GetEditorData().Repository;

                    // Context that is not a ListDTO, or a list with no items, leaves the widget
                    // empty but still counted as set.
                    ListDTO l = context as ListDTO;
                    if (l != null)
                    {
                        Object[] objs = l.Items;
                        if (objs != null && objs.Length > 0)
                        {
                            foreach (object o in objs)
                            {
                                UIItemDTO dto = o as UIItemDTO;
                                if (dto != null)
                                {
                                    // AddToDataContext also removes duplicate ids from loaded
                                    // data, so a list that repeats an id shows it once.
                                    object value = AddToDataContext(dto);
                                }
                            }
                        }
                    }
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(TraceLevel.Error, "Error while setting work item value EditorWorkItemListWidget:SetWidgetCurrentValue"+ ex.Message);
            }
            // A freshly loaded value is the stored state, so the widget is not reported as having
            // pending edits.
            this.IsModified = false;
            SubscribeToEvents();
        }
       
        /// <summary>
        /// IWorkItemEditorWidget.SetWidgetModifiedValue( Object )
        /// </summary>
        public void SetWidgetModifiedValue(Object context)
        {
            // Loads a value that replaces the stored one. Unlike SetWidgetCurrentValue, it pushes
            // the new ids to the tab and marks the page dirty.
            UnSubscribeToEvents();
            widgetViewDataContext.Clear();
            this.IsValueSet = true;
            try
            {
                ListDTO l = context as ListDTO;
                if (l != null)
                {
                    Object[] objs = l.Items;
                    if (objs != null && objs.Length > 0)
                    {
                        foreach (object o in objs)
                        {
                            UIItemDTO dto = o as UIItemDTO;
                            if (dto != null)
                            {
                                object value = AddToDataContext(dto);
                            }
                        }
                        // Modification is recorded only when the incoming list has items. An empty
                        // or non-list context clears the display but does not write an empty array
                        // to the tab.
                        this.IsModified = true;
                        UpdateSaveData();
                        EditorTab.SetPageDirty(new EventArgs());
                    }
                }
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(TraceLevel.Error, "Error while setting work item value EditorWorkItemListWidget:SetWidgetModifiedValue" + ex.Message);
            }
            SubscribeToEvents();
        }

        /// <summary>
        /// IWorkItemEditorWidget.UpdateSaveDataInEditorTab
        /// </summary>
        public virtual void UpdateSaveDataInEditorTab()
        {
        }

        /// <summary>
        /// IWorkItemEditorWidget.EditorTab
        /// </summary>
        public IWorkItemEditorTab EditorTab
        {
            get;
            set;
        }

        /// <summary>
        /// IWorkItemEditorWidget.AttributeIdentifier
        /// </summary>
        public string AttributeIdentifier
        {
            get;
            set;
        }

 
        /// <summary>
        /// IWorkItemEditorWidget.WidgetIdentifier
        /// </summary>
        public string WidgetIdentifier
        {
            get;
            set;
        }

        /// <summary>
        /// IWorkItemEditorWidget.IsModified
        /// </summary>
        public bool IsModified
        {
            get;
            set;
        }

        /// <summary>
        /// IWorkItemEditorWidget.IsValueSet
        /// </summary>
        public bool IsValueSet
        {
            get;
            set;
        }

        /// <summary>
        /// IWorkItemEditorWidget.LabelContainer
        /// </summary>
        public TextBlock LabelContainer
        {
            get;
            set;
        }

        /// <summary>
        /// IWorkItemEditorWidget.ControlAttribute
        /// </summary>
        public DetailsAttribute ControlAttribute
        {
            get;
            set;
        }


        /// <summary>
        /// IWorkItemEditorWidget.MessageBoard
        /// </summary>
        public TextBlock MessageBoard 
        {
            get;
            set;
        }

        /// <summary>
        /// IWorkItemEditorWidget.HasValidValue
        /// </summary>
        public bool HasValidValue
        {
            get
            {
                // Valid means at least one process area is listed.
                return (widgetViewDataContext!=null && widgetViewDataContext.Count>0);
            }
        }

        /// <summary>
        /// IWorkItemEditorWidget.IsLabelOrientationHorizontal
        /// </summary>
        public virtual bool IsLabelOrientationHorizontal()
        {
            // Virtual so subclasses can choose a horizontal label; this list widget places its
            // label non-horizontally.
            return false;
        }      
        
        /// <summary>
        /// IWorkItemEditorWidget.CleanUp
        /// </summary>
        public void CleanUp()
        {
            // Detaches the selection handler so the list box no longer calls back into this
            // widget.
            UnSubscribeToEvents();
        }

        #endregion
    }
}
