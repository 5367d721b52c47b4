using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dragdrop;
using com.ibm.team.foundation.core.wrappers;
using System;
using System.Collections.Generic;

namespace com.ibm.team.process.ui.favorites
{
    /// <summary>
    /// Lets each object kind supply its own icon, object lookup, drag data and double-click
    /// behaviour for entries stored in favorites.
    /// </summary>
    public interface IFavoriteObjectResolver
    {
        /// <summary>
        /// Get the URI of the icon for a wrapper object
        /// </summary>
        /// <param name="wrapperData">wrapper object data</param>
        /// <returns>Icon URI</returns>
        Uri GetIconUri(WrapperData wrapperData);

        /// <summary>
        /// Get the actual wrapper object from wrapper object data
        /// </summary>
        /// <param name="wrapperData">wrapper object data</param>
        /// <returns>wrapper object</returns>
        Wrapper GetWrapperObject(WrapperData wrapperData);

        /// <summary>
        /// Get the DragObject for a given wrapper object
        /// </summary>
        /// <param name="wrapperData">wrapper object data</param>
        /// <returns>drag object</returns>
        RTCDragObject GetDragObject(WrapperData wrapperData);

        /// <summary>
        /// Execute double click action for a wrapper object.
        /// </summary>
        /// <param name="wrapperData">wrapper object data</param>
        void ExecuteDblClickAction(WrapperData wrapperData);

        /// <summary>
        /// Update TreeItems.
        /// </summary>
        /// <param name="tList">list of TreeItem to update</param>
        void UpdateTreeItems(List<TreeItem> tList);
    }
}
