/*
 * Represents a parent folder in a change summary and holds its child item entries. Without an item
 * id the entry is unresolved: ItemId is empty and Path is the resource's unresolved text. A given
 * path is used only when an item id is also present.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.filesystem.changesummary.resources;

namespace com.ibm.team.filesystem.changesummary.data
{
    public class ChangeSummaryParentEntry
    {
        private static readonly string UNRESOLVED_ENTRY_TEXT = ChangeSummaryViewResources.UnresolvedEntry;

        // Everything ends with '/', even root folder: '/'
        private string m_path;
        public string Path
        {
            get
            {
                return m_path;
            }
            private set
            {
                // Any non-null value gets a trailing '/', so 'src/main' is stored as 'src/main/'.
                // The unresolved text also goes through this setter and is treated the same way.
                m_path = value;
                if (m_path != null && !m_path.EndsWith("/"))
                {
                    m_path += "/";
                }
            }
        }

        public String ItemId { get; private set; }

        public List<ChangeSummaryItemEntry> Children { get; private set; }

        public ChangeSummaryParentEntry(string itemId, string path)
        {
            Children = new List<ChangeSummaryItemEntry>();
            ItemId = string.Empty;
            Path = UNRESOLVED_ENTRY_TEXT;
            if (!string.IsNullOrEmpty(itemId))
            {
                ItemId = itemId;
                if (!string.IsNullOrEmpty(path))
                {
                    Path = path;
                }
            }
        }

        /// <summary>
        /// A child that List.Contains already finds is not added a second time.
        /// </summary>
        public void AddChild(ChangeSummaryItemEntry childItem)
        {
            if (!Children.Contains(childItem))
            {
                Children.Add(childItem);
            }
        }
    }
}
