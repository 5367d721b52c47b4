using System;
using System.Collections.Generic;
using System.Linq;

namespace com.ibm.team.foundation.ui.usercontrols.expander
{
    /// <summary>
    /// Section collection
    /// </summary>
    public class SectionCollection : WorkerThreadObservableCollection<AbstractExpanderItem> 
    {
        /// <summary>
        /// Sorts the sections in the collection based on the priority, in the decreasing order.
        /// </summary>
        /// <typeparam name="TKey">Type of the sort key.</typeparam>
        /// <param name="keySelector">Key for sorting.</param>
        public void SortByDescendingPriority<TKey>(Func<AbstractExpanderItem, TKey> keySelector)
        {
            // OrderByDescending is a stable sort, so sections with equal keys keep their current
            // relative order.
            ApplySort(this.Items.OrderByDescending(keySelector));
        }
        
        /// <summary>
        /// Moves the sections according to the sort order.
        /// </summary>
        /// <param name="sortedItems">The sections to the sorted.</param>
        private void ApplySort(IEnumerable<AbstractExpanderItem> sortedItems)
        {
            // The sorted sequence is copied first. It is deferred, and IndexOf on it would
            // otherwise re-sort Items while they are being moved.
            List<AbstractExpanderItem> sortedItemsList = sortedItems.ToList();

            foreach (AbstractExpanderItem item in sortedItemsList)
            {
                // Step i puts the i-th sorted item at position i, and earlier positions stay
                // fixed. Example: [A(1), B(3), C(2)] becomes [B, A, C] after moving B, then [B, C,
                // A] after moving C.
                Move(this.IndexOf(item), sortedItemsList.IndexOf(item));
            }
        }

        /// <summary>
        /// Adds a list of sections to the section collection
        /// </summary>
        /// <param name="items">Sections to be added.</param>
        public void AddList(List<AbstractExpanderItem> items)
        {
            foreach (var item in items)
            {
                // Each Add raises its own collection-changed notification.
                Add(item);
            }
        }

        /// <summary>
        /// Add sections to the dynamic expander component in the order of priority.
        /// </summary>
        /// <param name="items"></param>
        public void AddAndSortList(List<AbstractExpanderItem> items)
        {
            AddList(items);
            // The whole collection is re-sorted, so new sections are placed among the existing
            // ones, not just among themselves.
            this.SortByDescendingPriority(x => x.Priority);
        }
    }
}
