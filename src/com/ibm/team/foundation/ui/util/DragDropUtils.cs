/*
 * Supports drag and drop by finding the object under a point in a ListBox or Panel and by checking
 * that dragged items share a runtime type. For a ListBox, GetObjectAtMousePosition hit-tests at
 * the point. It then walks up the visual tree from the hit element until the ListBox's
 * ItemContainerGenerator recognises an item container, and returns that container's data item.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.foundation.ui.util
{
    public class DragDropUtils
    {
        /// <summary>
        /// The point is in the source's own coordinates, as InputHitTest expects. A ListBox yields
        /// the data item under the point or null. A Panel yields the hit UIElement itself, not a
        /// data item. Any other source, including a Control that is not a ListBox, yields null.
        /// </summary>
        public static Object GetObjectAtMousePosition(Object source, Point point)
        {
            Object parentObj = DependencyProperty.UnsetValue;

            var parent = source as Control;
            var parentPanel = source as Panel;

            if (parent != null)
            {
                var sourceUIElement = parent.InputHitTest(point) as UIElement;

                if (source is ListBox)
                {
                    var sourceListView = source as ListBox;
                    if (sourceUIElement != null)
                    {
                        // ItemFromContainer returns DependencyProperty.UnsetValue for an element
                        // that is not an item container, so each miss moves one level up. A parent
                        // that is not a UIElement ends the walk.
                        while (parentObj == DependencyProperty.UnsetValue && sourceUIElement != null)
                        {
                            try
                            {
                                parentObj = sourceListView.ItemContainerGenerator.ItemFromContainer(sourceUIElement);

                                if (parentObj == DependencyProperty.UnsetValue)
                                { 
                                    sourceUIElement = VisualTreeHelper.GetParent(sourceUIElement) as UIElement; 
                                }
                            }
                            catch(Exception excep)
                            {
                                RTCTrace.Msg(TraceLevel.Warning, "Error responding to DropEvent : DragDropUtils -GetMousePosition " + excep.Message);
                                sourceUIElement = VisualTreeHelper.GetParent(sourceUIElement) as UIElement;
                            }


                            // Reaching the ListBox itself means the point was on the list but not
                            // on an item, such as empty space or a scrollbar, so null is returned.
                            if (sourceUIElement == source)
                            {
                                return null;
                            }
                        }

                        if (parentObj != DependencyProperty.UnsetValue)
                        {
                            return parentObj;
                        }
                    }
                }
            }

            if (parentPanel != null)
            {
                var sourceUIElement = parentPanel.InputHitTest(point) as UIElement;
                return sourceUIElement;
            }

            return null;
        }

        /// <summary>
        /// Returns true when every element is non-null and has exactly the same runtime type as the
        /// first; a subclass counts as different. A null or empty array gives false, and a
        /// one-element array gives true.
        /// </summary>
        public static bool AreAllOfSameType(System.Object[] items)
        {
            Type itemType;

            if (items != null && items.Length > 1 && items[0] != null)
            {
                itemType = items[0].GetType();

                foreach (Object item in items)
                {
                    if (item == null || item.GetType() != itemType)
                    {
                        return false;
                    }
                }
            }

            if (items != null)
            {
                return (items.Length > 0);    
            }
            return false; 
        }

    }
}
