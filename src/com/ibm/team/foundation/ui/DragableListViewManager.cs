using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.ui.util;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using com.ibm.team.foundation.ui.dragdrop;

namespace com.ibm.team.foundation.ui {

    /// <summary>
    /// This class extend the dragability of an ListView (only when dragging by clicking on the columnheader)
    /// </summary>
    public class DragableListViewManager 
    {
        /// <summary>
        /// Columns are kept at least this many device-independent units wide while being resized.
        /// </summary>
        protected const double MIN_WIDTH = 25.0;
        protected readonly GetDragObject getDragObject;
        protected readonly GetDragObjects getDragObjects;
        private readonly DragDropEffects allowedEffects = DragDropEffects.Copy;

        private readonly ListView listView;
        private readonly DragDeltaEventHandler dragDeltaEventHandler;
        private readonly MouseButtonEventHandler mouseButtonEventHandler;
        private readonly GiveFeedbackEventHandler giveFeedbackEventHandler;
        private readonly QueryContinueDragEventHandler queryContinueDragEventHandler;
        
        /// <summary>
        /// A delegate used to get the object to drag for a list item
        /// </summary>
        public delegate Object GetDragObject(Object item);

        /// <summary>
        /// A delegate used to get the objects to drag for the selected list items; false when
        /// there is nothing to drag
        /// </summary>
        public delegate bool GetDragObjects(IList selectedItems, out List<RTCDragObject> dragObjects);

        /// <summary>
        /// Drags all selected items: one drag object goes out as itself, several as an array.
        /// The effects offered are a parameter with a default, so that a null delegate still
        /// picks the single-item constructor.
        /// </summary>
        public DragableListViewManager(ListView listView, GetDragObjects getDragObjects, DragDropEffects allowedEffects = DragDropEffects.Copy)
            : this(listView, (GetDragObject)null) {
            this.getDragObjects = getDragObjects;
            this.allowedEffects = allowedEffects;
        }

        /// <summary>
        /// Attaches handlers to the list view, which then holds this manager alive until Dispose
        /// removes them.
        /// </summary>
        public DragableListViewManager(ListView listView, GetDragObject getDragObject) {
            this.getDragObject = getDragObject;
            this.listView = listView;
            this.dragDeltaEventHandler = new DragDeltaEventHandler(Thumb_DragDelta);
            // handledEventsToo is true, so resize drags are seen even after the header has marked
            // them handled.
            this.listView.AddHandler(Thumb.DragDeltaEvent, dragDeltaEventHandler, true);
            this.mouseButtonEventHandler = new MouseButtonEventHandler(SortableFilterableDragableListView_PreviewMouseDown);
            this.giveFeedbackEventHandler = new GiveFeedbackEventHandler(SortableFilterableDragableListView_GiveFeedback);
            this.queryContinueDragEventHandler = new QueryContinueDragEventHandler(SortableFilterableDragableListView_QueryContinueDrag);
            // Handler delegates are kept in fields so that Dispose can remove exactly the same
            // instances.
            this.listView.PreviewMouseDown += this.mouseButtonEventHandler;
            this.listView.GiveFeedback += this.giveFeedbackEventHandler;
            this.listView.QueryContinueDrag += this.queryContinueDragEventHandler;

        }

        /// <summary>
        /// Forwards drag state to the shared drag-drop service so other components can react to it.
        /// </summary>
        protected virtual void SortableFilterableDragableListView_QueryContinueDrag(object sender, QueryContinueDragEventArgs e)
        {
            DragDropServiceUtil.DefaultInstance.RaiseOnRTCQueryContinueDragEvent(sender, e);
        }

        protected virtual void SortableFilterableDragableListView_GiveFeedback(object sender, GiveFeedbackEventArgs e)
        {
            DragDropServiceUtil.DefaultInstance.RaiseOnRTCGiveFeedbackDragEvent(sender, e);
        }

        /// <summary>
        /// When the listview item preview mouse down occurs - pick up the selected item at the mouse
        /// position and start dragging if the mouse went down on a text block or a border.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void SortableFilterableDragableListView_PreviewMouseDown(Object sender, MouseButtonEventArgs e)
        {
            // Handles ListBox as well; a sender of any other type is ignored.
            ListBox listBox = sender as ListBox;
            if (listBox != null && e != null && e.LeftButton == MouseButtonState.Pressed)
            {
                // Looked up before the source check; the item may be null when no row is under the
                // pointer.
                Object itemSelected = DragDropUtils.GetObjectAtMousePosition(listBox, e.GetPosition(listBox));
                 //grabbing reference on text block which will be a child of data grid cell
                if ((e.OriginalSource is TextBlock) || (e.OriginalSource is Border))
                {
                    // A drag starts on mouse-down itself, without waiting for a movement
                    // threshold.
                    DoDragDrop(listBox, itemSelected);
                }
            }
        }

        /// <summary>
        /// Starts the drag operation with the object supplied by the GetDragObject delegate.
        /// Errors during the drag are traced.
        /// </summary>
        protected virtual void DoDragDrop (ListBox listBox, Object itemSelected) 
        {
            // Nothing is dragged when there is no delegate or it returns null for the item.
            if (getDragObject != null)
            {
                Object dragObject = getDragObject (itemSelected);
                if (dragObject != null) {
                    try {
                        DataObject dragData = new DataObject();
                        // Receivers must ask for this exact format name to get the dragged object
                        // back.
                        dragData.SetData("RTCDragDataFormat", dragObject);
                        // Blocks until the drop completes; only copying is offered.
                        DragDrop.DoDragDrop(listBox, dragData, DragDropEffects.Copy);
                    } catch (Exception e) {
                        RTCTrace.Msg(TraceLevel.Warning, "Error responding to DragEvent :DoDragDrop " + e.Message);
                    }
                }
            }
            else if (getDragObjects != null)
            {
                List<RTCDragObject> dragObjects;
                if (getDragObjects(listBox.SelectedItems, out dragObjects)) {
                    try {
                        DataObject dragData = new DataObject();
                        dragData.SetData("RTCDragDataFormat", dragObjects.Count == 1 ? (Object)dragObjects[0] : dragObjects.ToArray());
                        DragDrop.DoDragDrop(listBox, dragData, allowedEffects);
                    } catch (Exception e) {
                        RTCTrace.Msg(TraceLevel.Warning, "Error responding to DragEvent :DoDragDrop " + e.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Thumb drag delta handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual  void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
        {

            // Clamps after the resize step: WPF has already applied the new width by the time this
            // runs.
            Thumb thumb = e.OriginalSource as Thumb;
            if (thumb != null)
            {
                GridViewColumnHeader header = thumb.TemplatedParent as GridViewColumnHeader;
                if (header != null && header.Column.ActualWidth < MIN_WIDTH)
                {
                    //col.ActualWidth < MIN_WIDTH works well, but it's too late.
                    //So I need to correct it by setting the width of the column.
                    header.Column.Width = MIN_WIDTH;
                }
            }
            // Always marked handled, including drags that do not come from a header thumb.
            e.Handled = true;
        }


        /// <summary>
        /// Removes exactly the handlers added in the constructor.
        /// </summary>
        public void Dispose()
        {
            listView.RemoveHandler(Thumb.DragDeltaEvent, dragDeltaEventHandler);
            listView.PreviewMouseDown -= mouseButtonEventHandler;
            listView.GiveFeedback -= giveFeedbackEventHandler;
            listView.QueryContinueDrag -= queryContinueDragEventHandler;
        }        
    }
}
