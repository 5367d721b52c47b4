/*
 * Baseline node in a tree of baselines. It adds a baseline name, component name, opaque handle,
 * sub-baseline list, parent link and accessibility flag to the base baseline data, and exposes
 * Name and ParentItem for the hierarchy interface. Equality and hashing are keyed on ItemId, so
 * nodes can be matched in hash-based collections.
 */
namespace com.ibm.team.scm.common
{
    using System.Collections.Generic;
    using filesystem.rest.client.core;

    public class HierarchicalBaselineWorkingCopy : BaselineWorkingCopy, IHierarchicalWorkingCopy
    {
        /// <summary>
        /// Defaults to true, so a node counts as accessible until it is set otherwise.
        /// </summary>
        private bool isAccessible = true;

        public string BaselineName { get; set; }

        public string ComponentName { get; set; }

        public object Handle { get; set; }

        public bool HasChildBaselines
        {
            get
            {
                // A null list and an empty list both mean the node has no children.
                return this.SubBaselines != null && this.SubBaselines.Count > 0;
            }
        }

        public List<HierarchicalBaselineWorkingCopy> SubBaselines { get; set; }

        public bool Accessible
        {
            get
            {
                return this.isAccessible;
            }
            set
            {
                this.isAccessible = value;
            }
        }

        public HierarchicalBaselineWorkingCopy ParentBaseline { get; set; }

        public string Name { get { return this.BaselineName; } }

        public IHierarchicalWorkingCopy ParentItem { get { return this.ParentBaseline; } }

        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals(this, obj))
            {
                return true;
            }

            if (!(obj is HierarchicalBaselineWorkingCopy))
            {
               return false;
            }

            HierarchicalBaselineWorkingCopy x = obj as HierarchicalBaselineWorkingCopy;
            // Objects with a null ItemId are equal only to themselves. This matches
            // GetHashCode falling back to the reference hash.
            bool componentItemIdMatch = (this.ItemId != null) && this.ItemId.Equals(x.ItemId);
            // Compares ComponentId, with two nulls counting as equal. It decides the result only
            // once the ItemIds already match.
            bool baselineNameMatch = ((this.ComponentId == null) && (x.ComponentId == null)) || ((this.ComponentId != null) && this.ComponentId.Equals(x.ComponentId));
            if (componentItemIdMatch)
            {
                return baselineNameMatch;
            }
            else
            {
                return false;
            }
        }

        public override int GetHashCode()
        {
            if (this.ItemId == null)
            {
                return base.GetHashCode();
            }

        // Equal objects always share a non-null ItemId, so hashing it alone keeps GetHashCode
        // consistent with Equals.
        return this.ItemId.GetHashCode();
        }
    }
}
