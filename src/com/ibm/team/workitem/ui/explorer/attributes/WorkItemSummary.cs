/*
 * Holds the identifying fields of a work item, with equality and hashing based on ItemId alone, so
 * two summaries of the same item match even when their other fields differ.
 */
using System;
using com.ibm.team.process.common;

namespace com.ibm.team.workitem.ui.explorer.attributes
{
    /// <summary>
    /// Represents the summary information of a Work Item
    /// </summary>
    public class WorkItemSummary
    {
        public string ItemId { get; set; }

        public int Id { get; set; }

        public string Summary { get; set; }

        public WorkItemType Type { get; set; }

        public State State { get; set; }

        public Resolution Resolution { get; set; }

        public string OwnerItemId { get; set; }

        public ProjectAreaWorkingCopy ProjectArea { get; set; }

        public override bool Equals(object obj)
        {
            if (Object.ReferenceEquals(null, obj))
            {
                return false;
            }
            if (Object.ReferenceEquals(this, obj))
            {
                return true;
            }
            if (obj is WorkItemSummary)
            {
                WorkItemSummary other = (WorkItemSummary)obj;
                // Compared with this summary's ItemId.Equals, so a null ItemId on this side throws
                // NullReferenceException while a null on the other side gives false.
                return ItemId.Equals(other.ItemId);
            }
            return false;
        }

        public override int GetHashCode()
        {
            // Hash on ItemId, matching Equals.
            return ItemId == null ? 0 : ItemId.GetHashCode();
        }
    }
}
