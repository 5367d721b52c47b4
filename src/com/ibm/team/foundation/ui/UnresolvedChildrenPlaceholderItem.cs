/*
 * A tree item labelled either from a resource string or with a caller-supplied name, passing null
 * as its second base argument. GetChildrenInBackground delegates subscribed through
 * ChildrenProviders are kept in one multicast field, and AddChildrenProviderDelegates copies each
 * of them into a caller's list.
 */
using System;
using System.Collections.Generic;

using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using com.ibm.team.foundation.ui.resources;

namespace com.ibm.team.foundation.ui
{
    public class UnresolvedChildrenPlaceholderItem : TreeItem
    {
        public UnresolvedChildrenPlaceholderItem(TreeItem parent) :
            base(UiUtilsResources.UnresolvedChildrenPlaceholderItem_name, null, parent)
        {
        }

        public UnresolvedChildrenPlaceholderItem(TreeItem parent, String name)
            :
            base(name, null, parent)
        {
        }


        private PendingChildrenComputer.GetChildrenInBackground childrenProviders;
        public event PendingChildrenComputer.GetChildrenInBackground ChildrenProviders
        {
            add
            {
                // Combining with a null field returns the added delegate, so the first
                // subscription needs no special case.
                childrenProviders = (PendingChildrenComputer.GetChildrenInBackground)Delegate.Combine(childrenProviders, value);
            }
            remove
            {
                childrenProviders = (PendingChildrenComputer.GetChildrenInBackground)Delegate.Remove(childrenProviders, value);
            }
        }

        // add our children listeners to the result list
        internal void AddChildrenProviderDelegates(List<Delegate> result)
        {
            // The field is null when nothing subscribed or every subscriber was removed.
            if (childrenProviders != null)
                result.AddRange(childrenProviders.GetInvocationList());
        }
    }
}
