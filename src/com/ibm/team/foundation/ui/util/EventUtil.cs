/*
 * Finds the nearest element of type T at or above a mouse event's original source by walking up
 * the visual tree.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace com.ibm.team.foundation.ui.util
{
    public class EventUtil
    {
        public static Control getSourceListViewItem<T>(MouseButtonEventArgs e)
        {
            var clickItem = (DependencyObject)e.OriginalSource;

            while (clickItem != null && !(clickItem is T))
            {
                clickItem = VisualTreeHelper.GetParent(clickItem);
            }

            if (clickItem == null)
            {
                return null;
            }

            // Null when no T is found or when the T that was found is not a Control.
            return clickItem as Control;
        }
    }
}
