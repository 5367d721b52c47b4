using com.ibm.team.scm.common;
using com.ibm.team.repository;
using System;
using System.Collections.Generic;
using com.ibm.team.filesystem.client;
using System.Linq;

namespace com.ibm.team.scm.ui.util
{
	/// <summary>
	/// Utility methods used when deleting a hierarchical component(s). 
	/// </summary>
	public class RemoveHierarchicalComponentUtil
	{
		/// <summary>
		/// Returns list of components from the current selection while expanding  a selected component if it has subcomponents.
		/// </summary>
		/// <param name="selectedComponents">The current selection inside the component page editor or where right clicked.</param>
		/// <returns>List of hierarchical components from the current selection including the other child subcomponents that are not selected but in the hierarchy of the user's selection.</returns>
		public static List<HierarchicalComponentWorkingCopy> ExpandSelectionToIncludeSubcomponents(List<ComponentWorkingCopy> selectedComponents)
		{
			// Each selected component is followed by all its descendants, so the same component
			// may appear more than once; duplicates are removed later by
			// ExcludeSubcomponentsThatCantBeDeleted.
			List<HierarchicalComponentWorkingCopy> candidatesForDeletion = new List<HierarchicalComponentWorkingCopy>(selectedComponents.Count);

			foreach (ComponentWorkingCopy component in selectedComponents)
			{
				// Plain, non-hierarchical components are dropped from the result.
				if (component is HierarchicalComponentWorkingCopy)
				{
					HierarchicalComponentWorkingCopy hierarchicalComponent = component as HierarchicalComponentWorkingCopy;

					candidatesForDeletion.Add(hierarchicalComponent);

					if (hierarchicalComponent.HasSubcomponents)
					{
						List<IHierarchicalComponentWorkingCopy> subcomponents = SubcomponentsUtil.GetAllChildComponents(hierarchicalComponent, true);
						// Children that are not HierarchicalComponentWorkingCopy become null
						// entries here.
						candidatesForDeletion.AddRange(subcomponents.Select(subcomponent => subcomponent as HierarchicalComponentWorkingCopy));
					}
				}
			}

			return candidatesForDeletion;
		}

		/// <summary>
		/// Determines if any selected component(s) being deleted are subcomponents with a parent that is not being deleted.
		/// </summary>
		/// <param name="selection">The selection of ComponentWorkingCopys from the user.</param>
		/// <param name="candidatesForDeletion">List of HierarchicalComponentWorkingCopys to check whether their parent components are being deleted.</param>
		/// <param name="firstDeleteCandidateWithoutParent">The first WorkingCopy returned that has a parent that is not being deleted.</param>
		/// <returns>True if there is a selected component that has not selected to delete it's parent.</returns>
		public static bool IsSubcomponentBeingDeletedWithoutParent(List<ComponentWorkingCopy> selection, List<HierarchicalComponentWorkingCopy> candidatesForDeletion, out HierarchicalComponentWorkingCopy firstDeleteCandidateWithoutParent)
		{
			firstDeleteCandidateWithoutParent = null;

			foreach (ComponentWorkingCopy component in selection)
			{
				if (component is HierarchicalComponentWorkingCopy)
				{
					IHierarchicalComponentWorkingCopy parent = (component as HierarchicalComponentWorkingCopy).ParentComponent;
					// Only the selection is checked, not expanded children; a root (no parent)
					// always passes.
					if (parent is HierarchicalComponentWorkingCopy &&
						!candidatesForDeletion.Contains(parent as HierarchicalComponentWorkingCopy))
					{
						firstDeleteCandidateWithoutParent = component as HierarchicalComponentWorkingCopy;
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Excludes subcomponent(s) because they are involved in a cycle and cannot be deleted.
		/// </summary>
		/// <param name="allComponents">List of all currently applied subcomponents.</param>
		/// <param name="candidatesForDeletion">List of components to check that are not involved in a cycle.</param>
		public static void ExcludeSubcomponentsThatCantBeDeleted(List<IHierarchicalComponentWorkingCopy> allComponents, List<HierarchicalComponentWorkingCopy> candidatesForDeletion)
		{
			if (candidatesForDeletion.Count > 0)
			{
				// sort all the item ids for checking the number of occurrences of each id
				List<string> workingCopyItemIds = new List<string>(candidatesForDeletion.Count);

				foreach (HierarchicalComponentWorkingCopy component in candidatesForDeletion)
				{
					if (component != null)
					{
						workingCopyItemIds.Add(((ComponentWorkingCopy)component).ItemId);
					}
				}
				// Sorting groups equal ids together so each id's occurrence count is one run
				// length, e.g. [a,a,b] gives a=2, b=1.
				workingCopyItemIds.Sort();

				List<string> cyclicIds = new List<string>();

				// iterate through all the ids to access the first of any duplicate item id.
				for (int i = 0; i < workingCopyItemIds.Count; )
				{
					string itemId = workingCopyItemIds[i];
					// A sorted run is processed once and then skipped, so an id is never added to
					// cyclicIds twice.
					if (!cyclicIds.Contains(itemId))
					{
						// test to see the number of duplicates for the specific id
						int j = i + 1;
						while ((j < workingCopyItemIds.Count) && workingCopyItemIds[j].Equals(itemId))
						{
							j++;
						}
						int numOccurrences = j - i;

						// for each selected component, check if it is in a cycle
						List<HierarchicalComponentWorkingCopy> allOccurrences = FindAllComponentsMatchingId(allComponents, itemId);

						// we found at least one instance where this component is in a cycle, and therefore we cannot
						// delete it
						if (allOccurrences.Count > numOccurrences)
						{
							cyclicIds.Add(itemId);
						}

						i = i + numOccurrences;
					}
				}

				foreach (string compId in cyclicIds)
				{
					// Removes every copy of that id; the null check skips entries cast from
					// non-hierarchical children.
					candidatesForDeletion.RemoveAll(delegate(HierarchicalComponentWorkingCopy component) { return component != null && compId.Equals(((ComponentWorkingCopy)component).ItemId); });
				}

				// Now we have to remove all duplicate WorkingCopy objects from the list
				List<HierarchicalComponentWorkingCopy> permutation = new List<HierarchicalComponentWorkingCopy>(candidatesForDeletion);
				// Rebuilt keeping first-seen order, dropping repeated references via Contains
				// (default equality).
				candidatesForDeletion.Clear();
				foreach (HierarchicalComponentWorkingCopy comp in permutation)
				{
					if (!candidatesForDeletion.Contains(comp))
					{
						candidatesForDeletion.Add(comp);
					}
				}
			}
		}

		/// <summary>
		/// Iterates through all Hierarchical components to find all match item ids.
		/// </summary>
		/// <param name="allComponents">List of sources components to find all match item ids.</param>
		/// <param name="itemId">Component's item id to search for</param>
		/// <returns>List of all match components.</returns>
		private static List<HierarchicalComponentWorkingCopy> FindAllComponentsMatchingId(List<IHierarchicalComponentWorkingCopy> allComponents, string itemId)
		{
			List<HierarchicalComponentWorkingCopy> matches = new List<HierarchicalComponentWorkingCopy>();
			foreach (IHierarchicalComponentWorkingCopy root in allComponents)
			{
				if (root is HierarchicalComponentWorkingCopy)
				{
					RecursivelyFindAllComponentsMatchingId(root as HierarchicalComponentWorkingCopy, itemId, matches);
				}
			}
			return matches;
		}

		/// <summary>
		/// Recursively iterates through a hierarchical component, finds all match item ids.
		/// </summary>
		/// <param name="parent">Hierarchical component to iterate through.</param>
		/// <param name="itemId">Component's item id to search for</param>
		/// <param name="matches">List of matching item id components.</param>
		private static void RecursivelyFindAllComponentsMatchingId(HierarchicalComponentWorkingCopy parent, string itemId, List<HierarchicalComponentWorkingCopy> matches)
		{
			if (parent == null) return;

			if (((ComponentWorkingCopy)parent).ItemId.Equals(itemId))
			{
				matches.Add(parent);
				// Matching stops descending here unless the node is in a cycle, so descendants of
				// a non-cyclic match are not counted again.
				if (!parent.InCycle)
				{
					return;
				}
			}

			if (parent.HasSubcomponents)
			{
				foreach (IHierarchicalComponentWorkingCopy child in parent.Subcomponents)
				{
					RecursivelyFindAllComponentsMatchingId(child as HierarchicalComponentWorkingCopy, itemId, matches);
				}
			}
		}
	}
}
