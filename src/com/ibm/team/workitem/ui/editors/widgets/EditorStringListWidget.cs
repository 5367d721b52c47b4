/*
 * Edits a list of distinct strings shown in a list box bound to an observable collection.
 * SetWidgetCurrentValue replaces the list with the ContentDTO items of a ListDTO and marks it
 * unmodified, while SetWidgetModifiedValue appends items and marks the page dirty. The Add and
 * Remove buttons change the list through a text dialog or the current selection.
 * UpdateSaveDataInEditorTab sends the whole list as a JSON array to the editor tab only when it
 * has been modified.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.workitem.rest.dto;
using System.Collections.ObjectModel;
using com.ibm.team.workitem.ui.editors.tabcontrols;
using System.Diagnostics;
using com.ibm.team.repository.common;
using com.ibm.team.workitem.ui.dialogs.editorinputs;
using com.ibm.team.workitem.ui.editors.presentation;
using com.ibm.team.RTC.NET.diagnostic;
namespace com.ibm.team.workitem.ui.editors.widgets
{
    /// <summary>
    /// Interaction logic for EditorStringListWidget.xaml
    /// </summary>
    public partial class EditorStringListWidget : UserControl, IWorkItemEditorWidget
    {
        //Widget View data structures
        private ObservableCollection<string> widgetViewDataContext;
        
        public EditorStringListWidget()
        {
            this.InitializeComponent();
            widgetViewDataContext = new ObservableCollection<string>();
            // Binding the list box to the observable collection lets additions and removals appear
            // without a manual refresh.
            this.WidgetListBox.DataContext = this.widgetViewDataContext;
            this.AddButton.Content = com.ibm.team.workitem.ui.resources.WorkItemUILibraryResources.Editor_allowAnyValue;
            this.RemoveButton.Content = com.ibm.team.workitem.ui.resources.WorkItemUILibraryResources.Remove;
        }

        public bool HasIconDisplay()
        {
            return false;
        }

        public virtual void SetWidgetDataContext(object context)
        {
            IsValueSet = true;
        }

        public virtual void SetWidgetCurrentValue( object context)
        {
            // The list is cleared first; if an exception follows, the items added so far remain
            // and IsModified is not reset.
            widgetViewDataContext.Clear();
            try
            {
                ListDTO stringListDto = context as ListDTO;

                if (stringListDto != null && stringListDto.Items != null && stringListDto.Items.Length > 0)
                {
                    foreach (var stringContent in stringListDto.Items)
                    {
                        if (stringContent is ContentDTO)
                        {
                            this.AddToDataContext((stringContent as ContentDTO).Content);
                            // An empty item is still added, at most once, and it clears
                            // IsValueSet; nothing in this method sets the flag back to true.
                            if (string.IsNullOrEmpty((stringContent as ContentDTO).Content))
                            {
                                IsValueSet = false;
                            }
                        }
                    }
                }
                // A freshly loaded value counts as unmodified, so nothing is saved until the user
                // or SetWidgetModifiedValue changes it.
                IsModified = false;
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(TraceLevel.Error, "Error while setting value in EditorStringListWidget:SetWidgetCurrentValue" + ex.Message);
            }
        }

        public void SetWidgetModifiedValue( object context)
        {
            try
            {
                ListDTO stringListDto = context as ListDTO;

                // Items are appended without clearing, and duplicates are skipped; a null or empty
                // list leaves the list, the modified flag and the page state unchanged.
                if (stringListDto != null && stringListDto.Items != null && stringListDto.Items.Length > 0)
                {
                    foreach (var stringContent in stringListDto.Items)
                    {
                        if (stringContent is ContentDTO)
                        {
                            this.AddToDataContext((stringContent as ContentDTO).Content);
                        }
                    }
                    IsModified = true;
                    EditorTab.SetPageDirty(new EventArgs());
                }
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(TraceLevel.Error, "Error while setting value in EditorStringListWidget:SetWidgetModifiedValue" + ex.Message);
            }
        }

        public virtual void UpdateSaveDataInEditorTab()
        {
            if (IsModified)
            {
                com.ibm.team.foundation.json.JSONArray jsonArray = new com.ibm.team.foundation.json.JSONArray();
                // An empty list still sends an empty JSON array, so removing every value is saved
                // too.
                if (widgetViewDataContext.Count > 0)
                {
                    foreach (var i in widgetViewDataContext)
                    {
                        jsonArray.Add(i);
                    }
                }
                EditorTab.UpdateSaveAttributeData(AttributeIdentifier, jsonArray.ToString());
                // Resetting the flag stops a second call from sending the same data again.
                IsModified = false;
            }
        }

        public IWorkItemEditorTab EditorTab { get; set; }

        public string AttributeIdentifier { get; set; }

        public string WidgetIdentifier { get; set; }

        public bool IsModified { get; set; }

        public bool IsValueSet { get; set; }

        public System.Windows.Controls.TextBlock LabelContainer
        {
            get;
            set;
        }

        public DetailsAttribute ControlAttribute { get; set; }

        public System.Windows.Controls.TextBlock MessageBoard { get; set; }

        public bool HasValidValue
        {
            get
            {
                // Valid as soon as the list holds at least one string, even an empty one.
                return widgetViewDataContext != null && widgetViewDataContext.Count > 0;
            }
        }

        public virtual bool IsLabelOrientationHorizontal()
        {
            //Depending on the what the child classes type the value of ismultiline might change and the label orientation might be different
            return false;
        }

        public void CleanUp()
        {
        }

        #region Private Helper functions
        private void AddToDataContext(string newString)
        {
            // Contains uses the default case-sensitive string comparison, so "Apple" and "apple"
            // are both kept, while a second "Apple" is dropped.
            if (!this.widgetViewDataContext.Contains(newString))
            {
                this.widgetViewDataContext.Add(newString);
            }
        }

        /// <summary>
        /// Shared by the Add and Remove handlers to mark the page dirty and the widget modified.
        /// </summary>
        private void SelectionChanged()
        {
            EditorTab.SetPageDirty(new EventArgs());
            IsModified = true;
        }

        #endregion

        private void AddButton_Click(object sender, RoutedEventArgs e)
        {
            
            StringInput si = new StringInput(com.ibm.team.workitem.ui.resources.WorkItemUILibraryResources.AddLiteral_Title, com.ibm.team.workitem.ui.resources.WorkItemUILibraryResources.AddLiteral_Input_Message);
            com.ibm.team.foundation.ui.wpf.WPFUtil.ShowModalDialog(si);
            string newValue;
            // DialogResult is nullable, and only an explicit true accepts the input.
            if (si.DialogResult == true)
            {
                newValue = si.input;
                // Empty input is ignored. A duplicate still reaches SelectionChanged and marks the
                // page dirty even though the list does not change.
                if(!string.IsNullOrEmpty(newValue))
                {
                    AddToDataContext(newValue);
                    SelectionChanged();
                }
            }
            
        }

        private void RemoveButton_Click(object sender, RoutedEventArgs e)
        {
            if (WidgetListBox.SelectedItem != null)
            {
                // Because the list holds no duplicates, Remove deletes the single matching entry.
                string toBeRemoved = WidgetListBox.SelectedItem as string;

                if (string.IsNullOrEmpty(toBeRemoved))
                {
                    return;
                }

                widgetViewDataContext.Remove(toBeRemoved);
                SelectionChanged();
            }
        }
    }
}
