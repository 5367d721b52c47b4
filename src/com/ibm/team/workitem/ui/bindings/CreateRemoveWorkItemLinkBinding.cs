/*
 * Binds the RemoveLinksTreeItem command and decides whether it is enabled for an editor links
 * widget, based on which link tree items are selected and whether each may be deleted by the user.
 */
using com.ibm.team.foundation.ui;
using com.ibm.team.workitem.ui.commands;
using com.ibm.team.workitem.ui.editors.data;
using com.ibm.team.workitem.ui.editors.presentation;
using com.ibm.team.workitem.ui.editors.widgets;
using System.Collections.Generic;
using System.Windows.Input;

namespace com.ibm.team.workitem.ui.bindings
{
    public class CreateRemoveWorkItemLinkBinding : CommandBinding
    {
        public CreateRemoveWorkItemLinkBinding()
        {
            Command = CommonWorkItemCommands.RemoveLinksTreeItem;
            Executed += CreateRemoveWorkItemLinkBinding_Executed;
            CanExecute += CreateRemoveWorkItemLinkBinding_CanExecute;
        }


        /// <summary>
        /// Enables the command only if at least one item is selected and every selected item is an
        /// EditorLinksTreeItem whose parent data, when it is EditorLinksDataFields, allows user
        /// deletion. Two deletable links plus one non-deletable link disable it, because the loop
        /// breaks on the first failing item.
        /// </summary>
        private void CreateRemoveWorkItemLinkBinding_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            EditorLinksAttributeWidget linkWidget = sender as EditorLinksAttributeWidget;
            if (linkWidget == null)
            {
                // For any other sender, CanExecute keeps its incoming value.
                return;
            }
            CustomTreeView customTreeView = linkWidget.LinksTreeView;
            List<object> selectedItems = customTreeView.GetSelectedItems();
            if (selectedItems.Count > 0)
            {
                foreach (object linkTreeItem in selectedItems)
                {
                    if (!(linkTreeItem is EditorLinksTreeItem))
                    {
                        e.CanExecute = false;
                        break;
                    }
                    // Deletability is read from the parent tree item's handle, so it applies per
                    // link group rather than per link.
                    EditorLinksDataFields linkDataField = (((EditorLinksTreeItem)linkTreeItem).Parent.Handle) as EditorLinksDataFields;
                    if (linkDataField != null && !linkDataField.IsUserDeleteable)
                    {
                        e.CanExecute = false;
                        break;
                    }
                    // Set again for each passing item, so true survives only when no item broke
                    // the loop.
                    e.CanExecute = true;
                }
                return;
            }
            e.CanExecute = false;
        }

        private void CreateRemoveWorkItemLinkBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
        }

    }
}
