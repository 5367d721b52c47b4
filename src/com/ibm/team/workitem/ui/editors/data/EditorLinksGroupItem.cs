using System;

namespace com.ibm.team.workitem.ui.editors.data
{
    using com.ibm.team.foundation.ui;

    /// <summary>
    /// The EditorLinksGroupItem default data treeitem object used in Links compoments like LinksTreeViewComponent.
    /// Please note this is different from LinksTreeItem used in propoerties dialog.
    /// </summary>
    public class EditorLinksGroupItem : TreeItem
    {
        /// <summary>
        /// Both values are fixed at construction; the group id identifies this group of links.
        /// </summary>
        private readonly string linksGroupItemId;
        private readonly bool isEndSource;

        /// <summary>
        /// Creates a instance of LinksTreeGroupItem.
        /// </summary>
        /// <param name="displayName">The text that should be shown for this tree item.</param>
        /// <param name="linkGroupId">The id of this item.</param>
        /// <param name="isEndSource">Indicates weather item is new or old value.</param>
        /// <param name="icon">The icon that should be shown for this tree item.</param>
        /// <param name="parent">The parent tree item for this tree item.</param>
        /// <param name="ohandle">The work item information.</param>
        public EditorLinksGroupItem(string displayName, string linkGroupId, bool isEndSource, Uri icon, TreeItem parent, Object ohandle)
            : base(displayName, icon, parent, ohandle)
        {
            linksGroupItemId = linkGroupId;
            this.isEndSource = isEndSource;
        }

        /// <summary>
        /// Gets the LinksGroupItemId.
        /// </summary>
        public string LinksGroupItemId
        {
            get
            {
                return this.linksGroupItemId;
            }
        }

        /// <summary>
        /// Set once in the constructor and never changed afterwards.
        /// </summary>
        public bool IsEndSource
        {
            get
            {
                return isEndSource;
            }
        }
    }
}
