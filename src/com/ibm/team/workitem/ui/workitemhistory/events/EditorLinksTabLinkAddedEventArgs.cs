/*
 * Event data with the links group fields, an untyped links payload and the parent item id; the
 * private setters fix all three at construction.
 */
using System;
using com.ibm.team.workitem.ui.editors.presentation;

namespace com.ibm.team.workitem.ui.workitemhistory.events
{
    public class EditorLinksTabLinkAddedEventArgs : EventArgs
    {
        public EditorLinksTabLinkAddedEventArgs(EditorLinksDataFields linkGroupItem, object workItems, string parentId)
        {
            LinkFields = linkGroupItem;
            LinksData = workItems;
            ParentItemId = parentId;
        }

        public EditorLinksDataFields LinkFields { get; private set; }

        /// <summary>
        /// Untyped, so subscribers cast it to whatever the raiser passed.
        /// </summary>
        public Object LinksData { get; private set; }

        public string ParentItemId { get; private set; }
    }
}
