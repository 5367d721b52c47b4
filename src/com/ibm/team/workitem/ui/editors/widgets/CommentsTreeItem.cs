/*
 * Node types for the comments tree: header nodes only label a group, while content nodes also
 * carry a handle that may be a rich-text document.
 */
using com.ibm.team.foundation.ui;
using System;
using System.Windows.Documents;

namespace com.ibm.team.workitem.ui.editors.widgets
{
    class CommentHeaderItem : TreeItem
    {
        public CommentHeaderItem(String name, Uri icon, TreeItem parent) : base(name, icon, parent)
        {
        }
    }

    class CommentContentItem : TreeItem
    {
        public CommentContentItem(String name, Uri icon, TreeItem parent, object handle) : base(name, icon, parent, handle)
        {
        }

        /// <summary>
        /// Yields null when the handle is missing or is not a FlowDocument, so bindings to it show
        /// nothing.
        /// </summary>
        public FlowDocument DocBinding { get { return Handle as FlowDocument; } }
    }
}
