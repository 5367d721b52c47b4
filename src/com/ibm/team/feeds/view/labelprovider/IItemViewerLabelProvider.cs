/*
 * Contract that updates an item viewer label from an element of any type.
 */
using System;
using com.ibm.team.feeds.view.javascript;

namespace com.ibm.team.feeds.view.labelprovider
{
    public interface IItemViewerLabelProvider
    {
         void UpdateLabel(ItemViewerLabel label, Object element);
    }
}
