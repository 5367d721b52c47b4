/*
 * Edits a work item attribute that holds one project or team area, showing its label in a text
 * block next to an image button. Pressing the button builds a small context menu with Add and
 * Remove. Add opens a process area picker and stores the chosen area's id in the editor tab's save
 * data; Remove clears the label and saves an empty string. Values coming from the editor are
 * copied into currentValue and the text block. IsValueSet turns false when the value's label
 * equals the label of the attribute's null value for the editor's project area. The mouse handler
 * is detached while a value is loaded and attached again afterwards.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.vs.@internal.service.dto;
using com.ibm.team.workitem.query.rest.dto;
using com.ibm.team.workitem.ui.editors.presentation;
using com.ibm.team.workitem.ui.editors.tabcontrols;
using com.ibm.team.process.ui.dialogs.processareapicker;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.workitem.ui.resources;
using System.Diagnostics;
using com.ibm.team.process.common;

namespace com.ibm.team.workitem.ui.editors.widgets
{
    /// <summary>
    /// Interaction logic for EditorProcessAreaWidget.xaml
    /// </summary>
    public partial class EditorProcessAreaWidget : UserControl, IWorkItemEditorWidget
    {
        /// <summary>
        /// The DTO last shown or picked. Its Id is what gets saved when a value is picked or set as
        /// modified.
        /// </summary>
        private UIItemDTO currentValue;

        public EditorProcessAreaWidget()
        {
            InitializeComponent();
        }

        #region Event handlers and internal helpers
        /// <summary>
        /// Paired with UnSubscribeToEvents around every value load, so the mouse handler stays
        /// attached once.
        /// </summary>
        public void SubscribeToEvents()
        {
            WidgetImageButton.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(WidgetImageButton_PreviewMouseLeftButtonDown);
        }

        public void UnSubscribeToEvents()
        {
            WidgetImageButton.PreviewMouseLeftButtonDown -= new MouseButtonEventHandler(WidgetImageButton_PreviewMouseLeftButtonDown);
        }

        #endregion

        #region IWorkItemEditorWidget Members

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
        public bool IsValueSet
        {
            get;
            set;
        }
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
                // Valid when the text block shows a non-whitespace label. Remove sets the text to
                // null, which makes this false.
                return (WidgetTextBlock!=null && !(String.IsNullOrWhiteSpace(this.WidgetTextBlock.Text)));
            }
        }
        public bool IsLabelOrientationHorizontal()
        {
            return true;
        }
        
        /// <summary>
        /// IWorkItemEditorWidget.HasIconDisplay
        /// </summary>
        public bool HasIconDisplay()
        {
            return false;
        }
        public virtual void SetWidgetDataContext(Object context)
        {
            UnSubscribeToEvents();
            // Only shows the label. Unlike the two set-value methods, it changes neither
            // IsValueSet nor the save data.
            this.currentValue = context as UIItemDTO;
            if (this.currentValue != null)
            {
                WidgetTextBlock.Text = this.currentValue.Label;
       
            }
            SubscribeToEvents();
        }

        public virtual void SetWidgetCurrentValue(Object context)
        {
            UnSubscribeToEvents();
            currentValue = context as UIItemDTO;
            if (currentValue != null)
            {
                WidgetTextBlock.Text = currentValue.Label;
                IsValueSet = true;
                // The attribute's null value for the current project area serves as a reference,
                // so that a placeholder value is not counted as really set.
                UIItemDTO defaultValue = WorkItemEditorPresentation.DefaultInstance.GetAttributeNullValue(AttributeIdentifier, EditorTab.GetEditorData().ProjectArea) as UIItemDTO;
                // The labels are compared, not the ids. If both labels are the same non-empty
                // text, IsValueSet is reset to false even though a label is displayed.
                if (defaultValue != null && !String.IsNullOrEmpty(defaultValue.Label) && defaultValue.Label == currentValue.Label)
                {
                    IsValueSet = false;
                }
            }
            SubscribeToEvents();
        }

        public void SetWidgetModifiedValue(Object context)
        {
            UnSubscribeToEvents();
            currentValue = context as UIItemDTO;
            if (currentValue != null)
            {
                WidgetTextBlock.Text = currentValue.Label;
                // The new id is written to the tab before the null-value check, so a value equal
                // to the null value is still saved and the page still becomes dirty.
                EditorTab.UpdateSaveAttributeData(AttributeIdentifier, currentValue.Id);
                IsValueSet = true;
                IsModified = true;
                EditorTab.SetPageDirty(new EventArgs());
                UIItemDTO defaultValue = WorkItemEditorPresentation.DefaultInstance.GetAttributeNullValue(AttributeIdentifier, EditorTab.GetEditorData().ProjectArea) as UIItemDTO;
                if (defaultValue != null && !String.IsNullOrEmpty(defaultValue.Label) && defaultValue.Label == currentValue.Label)
                {
                    IsValueSet = false;
                }
            }
            SubscribeToEvents();
        }

        public virtual void UpdateSaveDataInEditorTab()
        {
        }

        /// <summary>
        /// IWorkItemEditorWidget.CleanUp
        /// </summary>
        public void CleanUp()
        {
            UnSubscribeToEvents();
        }

        #endregion

        private void WidgetImageButton_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A fresh menu is built on every left press, with Add and Remove items wired to the
            // button handlers below.
            ContextMenu popup = new ContextMenu();
            MenuItem attachFromClipboard = new MenuItem()
            {
                Header = WorkItemUILibraryResources.Editor_Command_Add
            };
            attachFromClipboard.Click += new RoutedEventHandler(AddButtonClick);
            popup.Items.Add(attachFromClipboard);
            MenuItem removeItems = new MenuItem()
            {
                Header = WorkItemUILibraryResources.EditorLinksTab_RemoveLinks
            };
            removeItems.Click += new RoutedEventHandler(RemoveButtonClick);
            popup.Items.Add(removeItems);
            WidgetImageButton.ContextMenu = popup;

            // The menu width follows the button's width. For example, a 20 pixel wide button gives
            // a 60 pixel wide menu.
            WidgetImageButton.ContextMenu.Width = 3 * WidgetImageButton.ActualWidth;
            // The opening handler closes the menu and marks the event handled, so a right-click on
            // the button does not show it; the menu opens only through the IsOpen assignment
            // below.
            WidgetImageButton.ContextMenuOpening += new ContextMenuEventHandler(WidgetImageButton_ContextMenuOpening);
            WidgetImageButton.ContextMenu.PlacementTarget = this.WidgetImageButton;
            // The menu is anchored to the button and set to open at the mouse pointer.
            WidgetImageButton.ContextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.MousePoint;
            ContextMenuService.SetPlacement(WidgetImageButton, System.Windows.Controls.Primitives.PlacementMode.Left);
            WidgetImageButton.ContextMenu.IsOpen = true;
            
        }
        #region Button handlers
        private void RemoveButtonClick(object sender, RoutedEventArgs e)
        {
            // Clears the displayed label and the held value, then saves an empty string so the
            // attribute is stored as unset.
            this.WidgetTextBlock.Text = null;
            currentValue = null;
            EditorTab.UpdateSaveAttributeData(AttributeIdentifier, "");
            EditorTab.SetPageDirty(e);
        }

        /// <summary>
        /// Button event handler - Add button opens the picker dialog 
        /// for user to select a Process Area
        /// </summary>
        private void AddButtonClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // A widget identified as "projectArea" gets the project-area-only picker form. Any
                // other identifier gets the repository-based picker that can also return a team
                // area.
                bool isStandardProcess = !("projectArea".Equals(WidgetIdentifier));
                ProcessAreaPickerDialog processAreaPickerDialog = null;
                if(isStandardProcess){
                    processAreaPickerDialog = new ProcessAreaPickerDialog(this, this.EditorTab.GetEditorData().Repository, true);
                }else{
                    processAreaPickerDialog = new ProcessAreaPickerDialog(this, false, WorkItemUILibraryResources.SelectProjectArea, WorkItemUILibraryResources.SelectProjectAreaMessage);
                }
                WPFUtil.ShowModalDialog(processAreaPickerDialog);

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
                        this.WidgetTextBlock.Text = uiItem.Label;
                        currentValue = uiItem;
                    }
                    // This runs after the project area branch, so when the picker returns both,
                    // the team area replaces the project area in both the label and currentValue.
                    if (areaId != null)
                    {
                        UIItemDTO uiItem = new UIItemDTO
                        {
                            Id = areaId.ItemId,
                            Label = areaId.Name,
                            IsArchived = false
                        };
                        this.WidgetTextBlock.Text = uiItem.Label;
                        currentValue = uiItem;
                    }
                    // If the picker returned neither area, currentValue keeps its earlier value
                    // and that id is saved again.
                    if (currentValue != null)
                    {
                        EditorTab.UpdateSaveAttributeData(AttributeIdentifier, currentValue.Id);
                    }
                    // The page is marked dirty whenever the dialog returns true, even if no new
                    // area was chosen.
                    EditorTab.SetPageDirty(e);
                }
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(TraceLevel.Error, "Error during add EditorProcessAreaWidget:AddButtonClick " + ex.Message);
            }
        }
        #endregion

        private void WidgetImageButton_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // Cancels the menu opening started by a right-click, so the menu appears only when the
            // left-press handler opens it.
            WidgetImageButton.ContextMenu.IsOpen = false;
            e.Handled = true;
        }

    }
}
