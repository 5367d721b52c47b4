/*
 * Base for context-menu contributors; by default it offers an item only for a single selected
 * element.
 */
using System;
using System.Collections.Generic;

namespace com.ibm.team.foundation.ui.registry {
    public abstract class MenuContribution {

		public virtual ContributedMenuItem CreateMenuItem(Object element) {
			return null;
		}

		public virtual void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result) {
			// An empty or multiple selection adds nothing unless a subclass overrides this method.
			if (selection.Count == 1) {
				Object element = selection.SelectedElements[0];
				ContributedMenuItem menuItem = CreateMenuItem(element);
				if (menuItem != null) {
					result.Add(menuItem);
				}
			}

		}
	}
}
