/*
 * Holds one component node of a change summary: its name, item id and workspace id, its parent
 * folder entries, and a display label. Null or empty constructor arguments become empty strings.
 * The label is computed once, in the constructor; when the inaccessible count is positive, a
 * formatted note is added after the name.
 */
using System.Collections.Generic;
using com.ibm.team.filesystem.changesummary.resources;

namespace com.ibm.team.filesystem.changesummary.data
{
    public class ChangeSummaryComponentEntry
    {
        public string Name { get; private set; }
        public string DisplayText { get; private set; }
        public string ItemId { get; private set; }
        public string WorkspaceId {get; private set; }
        public List<ChangeSummaryParentEntry> Children { get; private set; }

        private readonly long inaccessibleCount;

        public ChangeSummaryComponentEntry(string name, string itemId, string workspaceId, long inaccessibleCount)
        {
            Name = string.Empty;
            if (!string.IsNullOrEmpty(name))
            {
                Name = name;
            }

            ItemId = string.Empty;
            if (!string.IsNullOrEmpty(itemId))
            {
                ItemId = itemId;
            }

            WorkspaceId = string.Empty;
            if (!string.IsNullOrEmpty(workspaceId))
            {
                WorkspaceId = workspaceId;
            }

            this.inaccessibleCount = inaccessibleCount;
            SetDisplayText();
            Children = new List<ChangeSummaryParentEntry>();
        }

        /// <summary>
        /// Entries that List.Contains already finds are ignored, so each entry appears only once in
        /// Children.
        /// </summary>
        public void AddChild(ChangeSummaryParentEntry child)
        {
            if (!Children.Contains(child))
            {
                Children.Add(child);
            }
        }

        private void SetDisplayText()
        {
            // With a count of zero or less, the label is just the name.
            DisplayText = inaccessibleCount > 0 ? "" + Name + " " + string.Format(ChangeSummaryViewResources.InaccessibleChange, inaccessibleCount) : Name;
        }

    }
}
