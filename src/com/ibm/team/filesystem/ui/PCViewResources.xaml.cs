/*
 * Code-behind for a WPF resource dictionary whose templates render pending-changes tree items.
 * Drag events on drop grids are wrapped as RTC drag events and passed to the shared drag-drop
 * service. Pressing the mouse on a work-item row starts a drag whose payload is built from the
 * row's PCTreeItem. That payload carries both a custom drag object and a plain-text resource URI,
 * both built from a label of the form "id:summary". Tooltip events are either forwarded to
 * PendingChangesToolTip or handled here.
 */
using System;
using System.Diagnostics;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.RTC.NET.diagnostic;
using System.Text;
using fs_common = com.ibm.team.filesystem.common;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dragdrop;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace com.ibm.team.filesystem.ui
{
    public partial class PendingChangesControlResources
        : System.Windows.ResourceDictionary
    {

        /// <summary>
        /// Path segments joined with SLASH to build the plain-text URI that a dragged work item
        /// carries.
        /// </summary>
        public const string RESOURCE_NS = "resource";
        public const string SLASH = "/";
        public const string ITEM_NAME_NS = "itemName";
        public const string WORK_ITEM_TYPE_NAME = "com.ibm.team.workitem.WorkItem";

        public PendingChangesControlResources()
        {
            // Loads the dictionary's XAML resources and connects the template event handlers
            // below, so it must run before any template from this dictionary is used.
            InitializeComponent();
        }
        /// <summary>
        /// Each drag handler wraps the WPF event with a Builder source tag and forwards it to the
        /// default drag-drop service. It then marks the event handled so it does not reach outer
        /// elements.
        /// </summary>
        void Grid_Drop(object sender, DragEventArgs e)
        {
            RTCDragEventArgs rtcdea = new RTCDragEventArgs(e, DragObjectSourceView.Builder);
            DragDropServiceUtil.DefaultInstance.RaiseOnRTCDropEvent(sender, rtcdea);
            e.Handled = true;
        }
        void DropGrid_DragEnter(object sender, DragEventArgs e)
        {
            RTCDragEventArgs rtcdea = new RTCDragEventArgs(e, DragObjectSourceView.Builder);
            DragDropServiceUtil.DefaultInstance.RaiseOnRTCDragEnterEvent(sender, rtcdea);
            e.Handled = true;
        }
        void DropGrid_DragLeave(object sender, DragEventArgs e)
        {
            RTCDragEventArgs rtcdea = new RTCDragEventArgs(e, DragObjectSourceView.Builder);
            DragDropServiceUtil.DefaultInstance.RaiseOnRTCDragLeaveEvent(sender, rtcdea);
            e.Handled = true;
        }

        /// <summary>
        /// Tooltips wired to this handler are built entirely by the static PendingChangesToolTip
        /// helper.
        /// </summary>
        private void OnToolTipOpening(object sender, ToolTipEventArgs e)
        {
            PendingChangesToolTip.OnToolTipOpening(sender, e);
        }

        /// <summary>
        /// Starts a copy drag for a work-item row when the left mouse button is pressed on its
        /// grid. The method silently returns unless the row's header is a PCTreeItem that has a
        /// Wrapper and whose Handle is a WorkItemSyncDTO.
        /// </summary>
        private void WorkItemDataTemplateGrid_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var source = sender as Grid;
            if (source != null)
            {
                // Walks up the visual tree from the grid to find the TreeViewItem that hosts this
                // template.
                var modelItem = CustomTreeView.FindParentTreeViewItem(sender as DependencyObject);

                PCTreeItem item = modelItem.Header as PCTreeItem;
                if (item == null)
                {
                    return;
                }

                Wrapper wrapper = item.Wrapper;
                if (wrapper == null)
                {
                    return;
                }

                WorkItemSyncDTO dto = item.Handle as WorkItemSyncDTO;
                if (dto == null)
                {
                    return;
                }

                String id = dto.WorkItemItemId;
                String repoUrl = wrapper.RepositoryURL;
                try
                {
                    // With label "123:Fix login" the counter is 123 and the summary is "Fix
                    // login". A non-numeric prefix makes int.Parse throw, and the catch below logs
                    // it, so no drag starts.
                    int counter = GetIdfromLabel(dto.Label);
                    WorkItemDragObject dragObject = new WorkItemDragObject(id,
                        repoUrl,
                        GetSummaryfromLabel(dto.Label),
                        counter
                    );

                    DataObject dataObject = new DataObject();
                    // Two formats go on the same DataObject: the custom "RTCDragDataFormat" for
                    // drop targets that understand RTC objects, and Text for everything else.
                    dataObject.SetData("RTCDragDataFormat", dragObject);
                    StringBuilder resourceUri = new StringBuilder();
                    resourceUri.Append(repoUrl).Append(SLASH).Append(RESOURCE_NS).Append(SLASH);
                    // For counter 123 this produces
                    // "<repoUrl>/resource/itemName/com.ibm.team.workitem.WorkItem/123", followed
                    // by a line break from AppendLine.
                    resourceUri.Append(ITEM_NAME_NS).Append(SLASH).Append(WORK_ITEM_TYPE_NAME).Append(SLASH).Append(counter);
                    resourceUri.AppendLine();
                    dataObject.SetData(DataFormats.Text, resourceUri.ToString());

                    // The row is selected and the event marked handled before DoDragDrop, because
                    // DoDragDrop blocks until the drop finishes.
                    modelItem.IsSelected = true;
                    e.Handled = true;
                    System.Windows.DragDrop.DoDragDrop(source as System.Windows.DependencyObject, dataObject, DragDropEffects.Copy);
                }
                catch (Exception ex)
                {
                    // Any failure while building or running the drag is only traced as a warning.
                    // The mouse event is still passed on.
                    RTCTrace.Msg(TraceLevel.Warning, "Error responding to DropEvent :PCView_WorkItemDataTemplateGrid_PreviewMouseLeftButtonDown " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Returns everything after the first colon, including any leading space, so "123: Fix"
        /// gives " Fix". A null or empty label, or one without a colon, is returned unchanged.
        /// </summary>
        private string GetSummaryfromLabel(string label)
        {
            if (!string.IsNullOrEmpty(label) && label.Contains(":"))
            {
                int index = label.IndexOf(":") + 1;
                int length = label.Length - index;
                return label.Substring(index, length);

            }
            return label;
        }
        /// <summary>
        /// Parses the text before the first colon as an integer. A null or empty label, or one
        /// without a colon, gives 0.
        /// </summary>
        private int GetIdfromLabel(string label)
        {
            if (!string.IsNullOrEmpty(label) && label.Contains(":"))
            {
                return int.Parse(label.Substring(0, label.IndexOf(":")));
            }
            return default(int);
        }

        /// <summary>
        /// Marking ToolTipOpening handled stops WPF from opening the tooltip, so elements using
        /// this handler show none.
        /// </summary>
        private void PendingChanges_ToolTipOpening(object sender, ToolTipEventArgs e)
        {
            e.Handled = true;
            RTCTrace.Msg(TraceLevel.Info, "Executing PendingChangesToolTip.OnToolTipOpening()...");
            if (sender is Image || sender is TextBlock)
            {
                Image image = sender as Image;
                TextBlock textBlock = sender as TextBlock;
                PCTreeItem modelItem = null;
                if (image != null)
                {
                    // TemplatedParent is assumed to be a ContentPresenter whose Content is the
                    // row's PCTreeItem. A TextBlock sender overrides an Image sender, although one
                    // object cannot be both.
                    modelItem = ((image).TemplatedParent as ContentPresenter).Content as PCTreeItem;
                }
                if (textBlock != null)
                {
                    modelItem = ((textBlock).TemplatedParent as ContentPresenter).Content as PCTreeItem;
                }
                if (modelItem != null)
                {
                    Object wrapper = modelItem.Wrapper;
                    Object handle = modelItem.Handle;
                    string repoUrl = string.Empty;
                    string itemId = string.Empty;
                    string targetUri = string.Empty;
                    // An OSLC link handle ends processing here, after reading its repository URL,
                    // target URI and description.
                    if (handle != null && handle is OslcLinkDTO)
                    {
                        repoUrl = (handle as OslcLinkDTO).RepositoryUrl;
                        targetUri = (handle as OslcLinkDTO).TargetUri;
                        string description = (handle as OslcLinkDTO).LocalDescription;
                        return;
                    }
                    if (wrapper != null && wrapper is fs_common.wrappers.PcWorkItemWrapper)
                    {
                        repoUrl = ((Wrapper)(wrapper as fs_common.wrappers.PcWorkItemWrapper)).RepositoryURL;
                        if (!string.IsNullOrEmpty(repoUrl) && (wrapper as fs_common.wrappers.PcWorkItemWrapper).WorkItemSyncDTO != null)
                        {
                            // Here repoUrl is joined with the itemOid path without inserting a
                            // SLASH, unlike the itemName path used when dragging.
                            targetUri = repoUrl + "resource/itemOid/com.ibm.team.workitem.WorkItem/" + (wrapper as fs_common.wrappers.PcWorkItemWrapper).WorkItemSyncDTO.WorkItemItemId;
                            string label = (wrapper as fs_common.wrappers.PcWorkItemWrapper).WorkItemSyncDTO.Label;
                        }
                    }
                }
            }

        }
    }
}
