/*
 * Resolves what lies under a point in a drag-and-drop source. For a ListBox this is the data item
 * whose container was hit, for a Panel it is the hit element, and otherwise it is null.
 */
namespace com.ibm.team.foundation.ui.util
{
    using System;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using com.ibm.team.RTC.NET.diagnostic;

    public class DragDropUtils
    {
        /// <summary>
        /// point must be relative to source, as InputHitTest expects. A Control that is not a
        /// ListBox falls through and returns null, since it cannot also be a Panel.
        /// </summary>
        public static object GetObjectAtMousePosition(object source, Point point)
        {
            object item = DependencyProperty.UnsetValue;
            Control control = source as Control;
            Panel panel = source as Panel;
            if (control != null)
            {
                UIElement element = control.InputHitTest(point) as UIElement;
                if (source is ListBox)
                {
                    ListBox list = source as ListBox;
                    if (element != null)
                    {
                        // Walks up the visual tree from the hit element until ItemFromContainer
                        // recognises an item container, so a hit on text or borders inside an item
                        // maps to that item. An exception during lookup is traced and the walk
                        // continues with the parent. Reaching the ListBox itself, or the top of
                        // the tree, means no item was hit.
                        while (item == DependencyProperty.UnsetValue && element != null)
                        {
                            try
                            {
                                item = list.ItemContainerGenerator.ItemFromContainer(element);
                                if (item == DependencyProperty.UnsetValue)
                                {
                                    element = VisualTreeHelper.GetParent(element) as UIElement;
                                }
                            }
                            catch (Exception e)
                            {
                                RTCTrace.Msg(TraceLevel.Warning, "Error responding to DropEvent : DragDropUtils -GetMousePosition "
                                    + e.Message);
                                element = VisualTreeHelper.GetParent(element) as UIElement;
                            }
                            if (element == source)
                            {
                                return null;
                            }
                        }
                        if (item != DependencyProperty.UnsetValue)
                        {
                            return item;
                        }
                    }
                }
            }

            if (panel != null)
            {
                UIElement uiel = panel.InputHitTest(point) as UIElement;
                return uiel;
            }

            return null;
        }
    }
}
