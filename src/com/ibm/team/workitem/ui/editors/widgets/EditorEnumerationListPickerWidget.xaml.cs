/*
 * Edits a multi-valued enumeration attribute as a list of chosen items. listItems holds the
 * allowed choices given by SetWidgetDataContext. widgetViewDataContext holds the chosen items and
 * is bound to the list box. The add button offers the choices in a modal selection dialog, and the
 * remove button drops the highlighted entry. Both mark the tab dirty. UpdateSaveDataInEditorTab
 * turns the chosen items' Ids into a JSON array string for the tab.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.json;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.repository.client;
using com.ibm.team.workitem.query.rest.dto;
using com.ibm.team.workitem.rest.dto;
using com.ibm.team.workitem.ui.editors.presentation;
using com.ibm.team.workitem.ui.editors.tabcontrols;
using com.ibm.team.workitem.ui.resources;
using ListDTO = com.ibm.team.workitem.rest.dto.ListDTO;


namespace com.ibm.team.workitem.ui.editors.widgets
{
    /// <summary>
    /// Interaction logic for EditorEnumerationListPickerWidget.xaml
    /// </summary>
    public partial class EditorEnumerationListPickerWidget : UserControl, IWorkItemEditorWidget
    {
        /// <summary>
        /// Chosen values, kept free of duplicate Ids by AddToDataContext; the list box binds to
        /// this collection.
        /// </summary>
        private ObservableCollection<UIItemDTO> widgetViewDataContext;
        /// <summary>
        /// Allowed choices offered by the add dialog; this list is separate from the chosen values.
        /// </summary>
        private List<UIItemDTO> listItems;
        public EditorEnumerationListPickerWidget()
        {
            InitializeComponent();
            widgetViewDataContext = new ObservableCollection<UIItemDTO>();
            listItems = new List<UIItemDTO>();
            WidgetListBox.DataContext = widgetViewDataContext;
            AddButton.Content = WorkItemUILibraryResources.Editor_allowAnyValue;
            RemoveButton.Content = WorkItemUILibraryResources.Remove;
        }

        #region IWorkItemEditorWidget method overrides
        public IWorkItemEditorTab EditorTab
        {
            get;
            set;
        }

        public string AttributeIdentifier
        {
            get;
            set;
        }

        public string WidgetIdentifier
        {
            get;
            set;
        }

        public bool IsModified
        {
            get;
            set;
        }

        public bool IsValueSet { get; set; }

        public TextBlock LabelContainer
        {
            get;
            set;
        }

        public DetailsAttribute ControlAttribute
        {
            get; 
            set; 
        }

        public TextBlock MessageBoard
        {
            get; 
            set; 
        }

        public bool HasValidValue
        {
            get
            {
                // Valid means at least one value is chosen, whatever the allowed choices are.
                return (widgetViewDataContext != null && widgetViewDataContext.Count > 0);
            }
        } 

        public virtual bool IsLabelOrientationHorizontal()
        {
            return false;
        }

        public bool HasIconDisplay()
        {
            return false;
        }

        public virtual void SetWidgetDataContext(object context)
        {
            // Flagged as set even when the context is not a UIItemDTO array, in which case the
            // choices stay empty.
            IsValueSet = true;
            listItems.Clear();
            var listDataContexts = context as UIItemDTO[];
            
            if(listDataContexts == null)
                return;

            foreach(var item in listDataContexts)
            {
                listItems.Add(item);
            }
        }

        public virtual void SetWidgetCurrentValue(object context)
        {
            // Unlike SetWidgetModifiedValue, this replaces the chosen values instead of merging
            // into them.
            widgetViewDataContext.Clear();
            try
            {
                var listDTO = context as ListDTO;
                IsValueSet = false;
                if (listDTO != null && listDTO.Items != null && listDTO.Items.Length > 0)
                {
                   foreach(var cVal in listDTO.Items)
                   {
                        if(cVal is UIItemDTO)
                            AddToDataContext((UIItemDTO)cVal);
                   }
                    IsValueSet = true;
                }

                IsModified = false;
            }
            catch (Exception ex)
            {
                // Failures are only traced. The collection keeps whatever items were added before
                // the failure.
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "Error while setting value in EditorEnumerationListPickerWidget:SetWidgetCurrentValue" + ex.Message);
            }
        }

        public void SetWidgetModifiedValue(object context)
        {
            try
            {
                var listDTO = context as ListDTO;
                // Items are merged, not replaced. For example, chosen [A, B] plus a modified list
                // [B, C] gives [A, B, C]. An empty or null list leaves the existing values and the
                // dirty state alone, but still reports IsValueSet as false.
                IsValueSet = false;
                if (listDTO != null && listDTO.Items != null && listDTO.Items.Length > 0)
                {
                    foreach (var cVal in listDTO.Items)
                    {
                        if (cVal is UIItemDTO)
                            AddToDataContext((UIItemDTO)cVal);
                    }
                    IsValueSet = true;
                    IsModified = true;
                    EditorTab.SetPageDirty(new System.EventArgs());
                }
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "Error while setting value in EditorEnumerationListPickerWidget:SetWidgetModifiedValue" + ex.Message);
            }
        }


        public virtual void UpdateSaveDataInEditorTab()
        {
            if (IsModified)
            {
                // Only Ids are saved. With nothing chosen, an empty JSON array is sent, which
                // clears the attribute instead of skipping the save.
                var list = new JSONArray();
                if (widgetViewDataContext.Count > 0)
                {
                    foreach (var selItem in widgetViewDataContext)
                    {
                        list.Add(selItem.Id);
                    }
                }

                EditorTab.UpdateSaveAttributeData(AttributeIdentifier, list.ToString());
                IsModified = false;
            }
        }

        public void CleanUp()
        {  
        }
        #endregion

        private void AddToDataContext(UIItemDTO uiItem)
        {
            // The match is by Id, not by reference, so a different DTO object with the same Id is
            // ignored. Null input is also ignored.
            if((uiItem != null) && (widgetViewDataContext.ToList().Exists((matchItem) => matchItem.Id == uiItem.Id)== false))
            {
                widgetViewDataContext.Add(uiItem);
            }
        }

        private void SelectionChanged() {
            // EditorTab must be attached here; both button handlers reach this method.
            EditorTab.SetPageDirty(new System.EventArgs());

            // modification is done.
            IsModified = true;
        }
        private void AddButton_Click(object sender, RoutedEventArgs e)
        {
            // Each choice is shown by its label and carries its DTO as the handle, which is read
            // back after the dialog closes.
            List<SelectionListItem> list = new List<SelectionListItem>();
            foreach (var item in listItems)
            {
                list.Add(new SelectionListItem(item.Label, item));
            }

            // present the dialog
            SimpleSelectionDialog dialog = new SimpleSelectionDialog(null, string.Format(WorkItemUILibraryResources.Valueset_Title, ControlAttribute.Label), list, 300, 300, true);
            WPFUtil.ShowModalDialog(dialog);
            // DialogResult is nullable, so only an explicit confirm counts; a cancel or close adds
            // nothing.
            if (dialog.DialogResult == true)
            {
                var sel = dialog.GetSelectedItem();
                if (sel != null)
                {
                    // A choice that is already chosen is skipped by AddToDataContext, but the page
                    // is still marked dirty.
                    AddToDataContext(sel.Handle as UIItemDTO);
                    SelectionChanged();
                }
            }
        }

        private void RemoveButton_Click(object sender, RoutedEventArgs e)
        {
            if (WidgetListBox.SelectedItem != null)
            {
                var dataSourceDTO = WidgetListBox.SelectedItem as UIItemDTO;
                if (dataSourceDTO == null)
                    return;
                widgetViewDataContext.Remove(dataSourceDTO);
                SelectionChanged();
            }
        }
    }
}
