/*
 * A WPF user control that shows one work item attribute as text built from a work item's ID and
 * summary, with a hyperlink to that work item's web page, and lets the user pick or clear the
 * value from a small menu. The editor tab supplies values through SetWidgetDataContext,
 * SetWidgetCurrentValue and SetWidgetModifiedValue, each of which detaches the image button's
 * mouse handler, fills the text and link from a wrapper built from a WorkItemDTO, and then
 * reattaches the handler. The Add and Remove menu items and SetWidgetModifiedValue send the chosen
 * item's ID, or an empty string, back through EditorTab.UpdateSaveAttributeData and mark the page
 * dirty. EditorTab must be set before any of these run, because every path reads its editor data.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.process.common;
using com.ibm.team.repository.common;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.workitem.common.web;
using com.ibm.team.workitem.common.web.location;
using com.ibm.team.workitem.rest.dto;
using com.ibm.team.workitem.ui.dialogs.workitemselection;
using com.ibm.team.workitem.ui.editors.presentation;
using com.ibm.team.workitem.ui.editors.tabcontrols;
using com.ibm.team.workitem.ui.editors.utils;
using com.ibm.team.workitem.ui.explorer.attributes;
using com.ibm.team.workitem.ui.resources;
using com.ibm.team.workitem.ui.wrappers;
using System.Linq;

namespace com.ibm.team.workitem.ui.editors.widgets
{
    /// <summary>
    /// Interaction logic for EditorWorkItemWidget.xaml
    /// </summary>
    public partial class EditorWorkItemWidget : System.Windows.Controls.UserControl, IWorkItemEditorWidget
    {
        /// <summary>
        /// Holds the wrapper chosen through the Add menu item, and Remove sets it back to null; the
        /// three Set methods never update it.
        /// </summary>
        private WorkItemDisplayWrapper currentValue = null;

        public EditorWorkItemWidget()
        {
            InitializeComponent();
        }

        #region IWorkItemEditorWidget Implementation

        /// <summary>
        /// subscribe to events
        /// </summary>
        public void SubscribeToEvents()
        {
            // The Set methods always call this after UnSubscribeToEvents, so the handler stays
            // attached at most once while the calls remain paired.
            WidgetImageButton.PreviewMouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(WidgetImageButton_PreviewMouseLeftButtonDown);
        }
        /// <summary>
        /// unsubscribe from events
        /// </summary>
        public void UnSubscribeToEvents()
        {
            // Removing with a newly created delegate still detaches the earlier one, because
            // delegates compare equal when their target and method match.
            WidgetImageButton.PreviewMouseLeftButtonDown -= new System.Windows.Input.MouseButtonEventHandler(WidgetImageButton_PreviewMouseLeftButtonDown);
        }
        /// <summary>
        /// Gets or sets the editor tab
        /// </summary>
        public IWorkItemEditorTab EditorTab { get; set; }
        /// <summary>
        /// Gets or sets AttributeIdentifier
        /// </summary>
        public string AttributeIdentifier { get; set; }
        /// <summary>
        /// Gets or sets WidgetIdentifier
        /// </summary>
        public string WidgetIdentifier { get; set; }
        /// <summary>
        /// Gets or sets IsModified
        /// </summary>
        public bool IsModified { get; set; }
        /// <summary>
        /// Gets or sets IsValueSet
        /// </summary>
        public bool IsValueSet { get; set; }
        /// <summary>
        /// Gets or sets LabelContainer
        /// </summary>
        public TextBlock LabelContainer { get; set; }
        /// <summary>
        /// Gets or sets ControlAttribute
        /// </summary>
        public DetailsAttribute ControlAttribute { get; set; }
        /// <summary>
        /// Gets or sets MessageBoard
        /// </summary>
        public TextBlock MessageBoard { get; set; }

        // Specify whether the widget value is valid.
        public bool HasValidValue
        {
            // This is false whenever the text is null, empty or whitespace, so it turns false
            // right after the Remove menu item clears the text.
            get { return WidgetDisplayText != null && !string.IsNullOrWhiteSpace(WidgetDisplayText.Text); }
        }

        public bool IsLabelOrientationHorizontal()
        {
            return true;
        }

        public bool HasIconDisplay()
        {
            return false;
        }

        /// <summary>
        /// Any context other than a WorkItemDTO leaves the display unchanged, and unlike the other
        /// two Set methods this one never touches IsValueSet or IsModified.
        /// </summary>
        public virtual void SetWidgetDataContext(object context)
        {
            UnSubscribeToEvents();
            try
            {
                // If EditorTab is null, the exception is caught below and only traced, and the
                // handler is still reattached afterwards.
                ITeamRepository teamRepository = EditorTab.GetEditorData().Repository;
                object value = context as object;
                if (value != null)
                {
                    WorkItemDisplayWrapper editorLinksItemWrapper;
                    WorkItemDTO dto = value as WorkItemDTO;
                    if (dto != null)
                    {
                        // A null wrapper leaves the current text and link as they are.
                        editorLinksItemWrapper = EditorWorkItemUtils.GetWrapperObjectForEditorLinksTreeItem(dto, teamRepository);
                        if (editorLinksItemWrapper != null)
                        {
                            this.WidgetDisplayText.Text = string.Format(WorkItemUILibraryResources.WI_HISTORY_ITEM_DISPLAY_FORMAT, editorLinksItemWrapper.WorkItemID, editorLinksItemWrapper.Summary);
                            // The URL comes from the numeric work item ID as a string together
                            // with the editor tab's repository.
                            ResourceLocation location = WorkItemWebUrl.GetViewWorkItemWebUrl(editorLinksItemWrapper.WorkItemID.ToString(), EditorTab.GetEditorData().Repository);
                            this.WidgetHyperlink.NavigateUri = location.WebURL;
                        }
                    }
                }
            }
            catch (Exception err)
            {
                RTCTrace.Msg(TraceLevel.Error, "Error while setting work item value EditorWorkItemWidget:SetWidgetDataContext" + err.Message);

            }
            // This runs after the try/catch, so the mouse handler is reattached even when the
            // update threw.
            SubscribeToEvents();
        }

        public virtual void SetWidgetCurrentValue(object context)
        {
            UnSubscribeToEvents();
            // IsValueSet is set to true before the try block, so it stays true when the context is
            // not a DTO or when an exception is thrown; it is cleared only when the value matches
            // the attribute's null value.
            this.IsValueSet = true;
            try
            {
                ITeamRepository teamRepository = EditorTab.GetEditorData().Repository;
                if(context is WorkItemDTO)
                {
                    WorkItemDTO wi = context as WorkItemDTO;
                    WorkItemDisplayWrapper editorLinksItemWrapper;                    
                    editorLinksItemWrapper = EditorWorkItemUtils.GetWrapperObjectForEditorLinksTreeItem(wi, teamRepository);
                    if (editorLinksItemWrapper != null)
                    {
                        this.WidgetDisplayText.Text = string.Format(WorkItemUILibraryResources.WI_HISTORY_ITEM_DISPLAY_FORMAT, editorLinksItemWrapper.WorkItemID, editorLinksItemWrapper.Summary);
                        ResourceLocation location = WorkItemWebUrl.GetViewWorkItemWebUrl(editorLinksItemWrapper.WorkItemID.ToString(), EditorTab.GetEditorData().Repository);
                        this.WidgetHyperlink.NavigateUri = location.WebURL;
                        // The attribute's configured null value is compared by Id. If the given
                        // work item has the same Id as that placeholder, the widget still displays
                        // it but reports that no value is set.
                        WorkItemDTO nulllValue = WorkItemEditorPresentation.DefaultInstance.GetAttributeNullValue(AttributeIdentifier, EditorTab.GetEditorData().ProjectArea) as WorkItemDTO;
                        if (nulllValue != null && nulllValue.Id == wi.Id)
                        {
                            this.IsValueSet = false;
                        }
                    }
                }
            }
            catch (Exception err)
            {
                RTCTrace.Msg(TraceLevel.Error, "Error while setting work item value EditorWorkItemWidget:SetWidgetDataContext" + err.Message);

            }
            SubscribeToEvents();
        }

        /// <summary>
        /// This method does what SetWidgetCurrentValue does, and also records the value for saving,
        /// dirties the page and sets IsModified, but only when a wrapper could be built.
        /// </summary>
        public void SetWidgetModifiedValue(object context)
        {
            UnSubscribeToEvents();
            this.IsValueSet = true;
            try
            {
                ITeamRepository teamRepository = EditorTab.GetEditorData().Repository;
                if (context is WorkItemDTO)
                {
                    WorkItemDTO wi = context as WorkItemDTO;
                    WorkItemDisplayWrapper editorLinksItemWrapper;
                    editorLinksItemWrapper = EditorWorkItemUtils.GetWrapperObjectForEditorLinksTreeItem(wi, teamRepository);
                    if (editorLinksItemWrapper != null)
                    {
                        this.WidgetDisplayText.Text = string.Format(WorkItemUILibraryResources.WI_HISTORY_ITEM_DISPLAY_FORMAT, editorLinksItemWrapper.WorkItemID, editorLinksItemWrapper.Summary);
                        ResourceLocation location = WorkItemWebUrl.GetViewWorkItemWebUrl(editorLinksItemWrapper.WorkItemID.ToString(), EditorTab.GetEditorData().Repository);
                        this.WidgetHyperlink.NavigateUri = location.WebURL;
                        WorkItemDTO nulllValue = WorkItemEditorPresentation.DefaultInstance.GetAttributeNullValue(AttributeIdentifier, EditorTab.GetEditorData().ProjectArea) as WorkItemDTO;
                        if (nulllValue != null && nulllValue.Id == wi.Id)
                        {
                            this.IsValueSet = false;
                        }
                        // The saved value is the wrapper's WorkItemItemID, not the numeric
                        // WorkItemID shown in the text.
                        EditorTab.UpdateSaveAttributeData(AttributeIdentifier, (editorLinksItemWrapper as WorkItemDisplayWrapper ).WorkItemItemID);
                        EditorTab.SetPageDirty(new EventArgs());
                        IsModified = true;
                    }
                }
            }
            catch (Exception err)
            {
                RTCTrace.Msg(TraceLevel.Error, "Error while setting work item value EditorWorkItemWidget:SetWidgetDataContext" + err.Message);

            }
            SubscribeToEvents();
        }

        /// <summary>
        /// This does nothing here, because save data is pushed at the moment the value changes, by
        /// AddButtonClick, RemoveButtonClick and SetWidgetModifiedValue.
        /// </summary>
        public virtual void UpdateSaveDataInEditorTab()
        {
        }

        /// <summary>
        /// CleanUp only detaches the mouse handler and leaves the displayed value and the menu as
        /// they are.
        /// </summary>
        public void CleanUp()
        {
            UnSubscribeToEvents();
        }

        #endregion IWorkItemEditorWidget Implementation

        /// <summary>
        /// A new menu with Add and Remove items is built on every left mouse press and opened in
        /// code, rather than relying on the control's usual right-click menu.
        /// </summary>
        void WidgetImageButton_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ContextMenu contextMenu = new ContextMenu();
            MenuItem addMenuItem = new MenuItem
            {
                Header = WorkItemUILibraryResources.Editor_Command_Add
            };
            addMenuItem.Click += new RoutedEventHandler(AddButtonClick);
            contextMenu.Items.Add(addMenuItem);

            MenuItem removeMenuItem = new MenuItem
            {
                Header = WorkItemUILibraryResources.EditorLinksTab_RemoveLinks
            };
            removeMenuItem.Click += new RoutedEventHandler(RemoveButtonClick);
            contextMenu.Items.Add(removeMenuItem);

            WidgetImageButton.ContextMenu = contextMenu;
            // The menu is made three times as wide as the button's rendered width; a button 20
            // pixels wide, for example, gives a menu 60 pixels wide.
            WidgetImageButton.ContextMenu.Width = 3 * WidgetImageButton.ActualWidth;
            // This handler is attached again on every press. It closes any menu opened through the
            // normal context-menu route, so the menu appears only through this left-click path.
            WidgetImageButton.ContextMenuOpening += new ContextMenuEventHandler(WidgetImageButton_ContextMenuOpening);
            WidgetImageButton.ContextMenu.PlacementTarget = WidgetImageButton;
            WidgetImageButton.ContextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.MousePoint;
            ContextMenuService.SetPlacement(WidgetImageButton, System.Windows.Controls.Primitives.PlacementMode.Left);
            // Setting IsOpen shows the menu at once at the mouse point, placed against the button.
            WidgetImageButton.ContextMenu.IsOpen = true;
        }

        /// <summary>
        /// Remove clears the text, the link and currentValue, and saves an empty string for the
        /// attribute; it does not change IsValueSet or IsModified.
        /// </summary>
        void RemoveButtonClick(object sender, RoutedEventArgs e)
        {
            this.WidgetDisplayText.Text = null;
            this.WidgetHyperlink.NavigateUri = null;
            currentValue = null;
            EditorTab.UpdateSaveAttributeData(AttributeIdentifier, "");
            EditorTab.SetPageDirty(e);
        }

        /// <summary>
        /// The dialog is opened for the editor's project area. A null result leaves the widget and
        /// the save data untouched, and any exception is only traced.
        /// </summary>
        void AddButtonClick(object sender, RoutedEventArgs e)
        {
            try
            {
                ProjectAreaWorkingCopy projectArea = EditorTab.GetEditorData().ProjectArea;
                WorkItemSelectionDialog dialog = new WorkItemSelectionDialog(this, projectArea, true);

                WorkItemSummary wi = dialog.GetSingleWorkItem();
                if (wi != null)
                {
                    // The wrapper combines the project area's repository URI with the selected
                    // item's internal item ID, summary and numeric ID.
                    WorkItemDisplayWrapper wrapperValue = new WorkItemDisplayWrapper(projectArea.Parent.ConnectionInfo.RepositoryURI, wi.ItemId, wi.Summary, wi.Id);
                    this.WidgetDisplayText.Text = string.Format(WorkItemUILibraryResources.WI_HISTORY_ITEM_DISPLAY_FORMAT, wi.Id, wi.Summary);
                    // Here the link's repository comes from the selected summary's own project
                    // area, not from EditorTab as in the Set methods.
                    ResourceLocation location = WorkItemWebUrl.GetViewWorkItemWebUrl(wi.Id.ToString(), wi.ProjectArea.Parent);
                    this.WidgetHyperlink.NavigateUri = location.WebURL;
                    currentValue = wrapperValue;
                    if (currentValue != null)
                    {
                        // As in SetWidgetModifiedValue, the internal item ID is what gets saved,
                        // not the numeric ID shown to the user.
                        EditorTab.UpdateSaveAttributeData(AttributeIdentifier, currentValue.WorkItemItemID);
                    }
                    EditorTab.SetPageDirty(e);
                }
            }
            catch (Exception err)
            {
                RTCTrace.Msg(TraceLevel.Error, "Error during add EditorWorkItemWidget:AddButtonClick " + err.Message);
            }
        }

        void WidgetImageButton_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // Closing the menu and marking the event handled stops the framework's default opening
            // of the button's menu.
            WidgetImageButton.ContextMenu.IsOpen = false;
            e.Handled = true;
        }

        /// <summary>
        /// Senders that are not a Hyperlink are ignored; navigation is left to
        /// FlowDocumentLinksHandler, and its failures are traced rather than passed on.
        /// </summary>
        void WidgetHyperlink_Click(object sender, RoutedEventArgs e)
        {
            Hyperlink hyperlink = sender as Hyperlink;
            if (hyperlink == null)
            {
                return;
            }
            try
            {
                FlowDocumentLinksHandler.OnHyperLinkClickOnFlowDocument(sender, e);
            }
            catch (Exception error)
            {
                RTCTrace.Msg(TraceLevel.Error, error.Message);
            }
        }
    }
}
