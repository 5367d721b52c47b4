using System;
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.foundation.ui {
	/// <summary>
	/// A data template selector for Common Tree's TreeItem objects.
	/// In particular it allows to apply different templates for pending changes and checkbox items.
	/// </summary>
	public class TreeItemTemplateSelector : DataTemplateSelector {

		override public DataTemplate SelectTemplate(Object item, DependencyObject container) {
			TreeItem treeItem = item as TreeItem;
			if (treeItem == null) {
				return null;
			}
			String key;
			// Order matters: a pending-changes item is tested before the checkbox type, so it
			// keeps its own template even if it also matches a later check.
			if (treeItem is PendingChildrenComputer.PendingChildrenTreeItem) {
				key = "PendingChangesNodeTemplate";
			} else if (treeItem is CheckboxTreeItem) {
				key = "CheckboxTreeItemTemplate";
			} else {
				key = "CommonTreeItemDataTemplate";
			}
			// Returns null when the key is found nowhere in the resources visible from the
			// container, or the resource isn't a DataTemplate.
			return ((FrameworkElement)container).TryFindResource(key) as DataTemplate;
		}
	}
}
