/*
 * Builds the context menu items for the rows selected in the change summary detail pane. The
 * public method clears the given WPF context menu and creates two compare items, enabled only when
 * one row or two rows are selected, each with a command binding from a handler object. It then
 * maps each row's review entry to a change set wrapper through the view model's id map. Those
 * wrappers drive the optional open items for the change summary view and the change set explorer,
 * which are added only when their providers are found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.filesystem.changesummary.commands;
using com.ibm.team.filesystem.changesummary.data;
using com.ibm.team.filesystem.changesummary.handler;
using com.ibm.team.filesystem.changesummary.util;
using com.ibm.team.filesystem.changesummary.view;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.filesystem.changeset.ui;
using com.ibm.team.filesystem.changeset.ui.menucontribution;

namespace com.ibm.team.filesystem.changesummary.ui.menu
{
    internal class DetailPaneViewItemContextMenu
    {
        /// <summary>
        /// Retrieve contexmenu item for Detail pane view items.
        /// </summary>
        /// <param name="contextMenu">The current ContextMenu</param>
        /// <param name="parent">Parent dependency object</param>
        /// <param name="csViewModel">The Change Summary view model</param>
        /// <param name="selectedItems">The selected items</param>
        /// <returns>The ContributedMenuItem contexmenus.</returns>
        public static ContributedMenuItem[] GetContributedContextMenu(ContextMenu contextMenu, DependencyObject parent, ChangeSummaryViewModel csViewModel,
            List<DetailPaneViewItem> selectedItems)
        {
            // Returns null rather than an empty array, and the context menu is left untouched,
            // because the clear below has not run yet.
            if (selectedItems == null || selectedItems.Count == 0 || csViewModel == null)
            {
                return null;
            }

            // The capacity is only a hint, since up to four items can be added.
            List<ContributedMenuItem> menuItmes = new List<ContributedMenuItem>(3);
            // Clearing the menu before building keeps earlier entries from mixing with the
            // returned items.
            contextMenu.Items.Clear();
            string repositoryUrl = csViewModel.RepositoryURI;

            /* Open in Compare Editor */
            ContributedMenuItem openInCompareEditorMenuItem = new ContributedMenuItem();
            RoutedUICommand compareEditorCommand = ChangeSummaryViewCommands.OpenInCompareEditorCommand;
            openInCompareEditorMenuItem.Command = compareEditorCommand;
            openInCompareEditorMenuItem.Header = compareEditorCommand.Text;
            // The editor compares a single entry, so with any other count the item still shows but
            // stays disabled and gets no binding.
            if (selectedItems.Count == 1)
            {
                openInCompareEditorMenuItem.CommandBindings.Add(new OpenInCompareEditorCommandHandler(parent, compareEditorCommand, csViewModel, selectedItems[0].ReviewEntry, repositoryUrl).Binding);
                openInCompareEditorMenuItem.IsEnabled = true;
            }
            else
            {
                openInCompareEditorMenuItem.IsEnabled = false;
            }
            // The values 20 here and 15 below give the two compare items different weights within
            // the shared Compare group.
            openInCompareEditorMenuItem.Relevance = 20;
            openInCompareEditorMenuItem.MenuGroup = MenuGroup.Compare;
            menuItmes.Add(openInCompareEditorMenuItem);

            /* Compare with each other */
            ContributedMenuItem compareWithEachOtherMenuItem = new ContributedMenuItem();
            RoutedUICommand compareWithEachOtherCommand = ChangeSummaryViewCommands.CompareWithEachOtherCommand;
            compareWithEachOtherMenuItem.Command = compareWithEachOtherCommand;
            compareWithEachOtherMenuItem.Header = compareWithEachOtherCommand.Text;
            // This needs exactly two rows, so selecting three rows shows both compare items
            // disabled.
            if (selectedItems.Count == 2)
            {
                compareWithEachOtherMenuItem.CommandBindings.Add(new CompareWithOtherCommandHandler(parent, compareWithEachOtherCommand, repositoryUrl, selectedItems[0].ReviewEntry, selectedItems[1].ReviewEntry).Binding);
                compareWithEachOtherMenuItem.IsEnabled = true;
            }
            else
            {
                compareWithEachOtherMenuItem.IsEnabled = false;
            }
            compareWithEachOtherMenuItem.Relevance = 15;
            compareWithEachOtherMenuItem.MenuGroup = MenuGroup.Compare;
            menuItmes.Add(compareWithEachOtherMenuItem);

            // Get Wrappers.
            List<ChangeSetWrapper> csWrappers = new List<ChangeSetWrapper>(selectedItems.Count);
            // Rows whose entry is null or whose ItemId is not a key in the map are skipped, so
            // csWrappers can be shorter than the selection or empty.
            foreach (DetailPaneViewItem item in selectedItems)
            {
                ChangeSetWrapper wrapper = GetChangeSetWrapperForSelection(csViewModel, item.ReviewEntry);
                if (wrapper != null)
                {
                    // The hint is set on the wrapper object taken from the view model's map before
                    // the open handlers receive it.
                    wrapper.ViewHint = WrapperViewContext.FromDeepCopy;
                    csWrappers.Add(wrapper);
                }
            }

            /* open in change summary view */
            IChangeSummaryViewProvider viewProvider = ChangeSummaryUtil.GetChangeSummaryViewProvider();
            // The handler builds its own menu item, and here it is only moved into the Open group.
            if (viewProvider != null && csWrappers.Count > 0)
            {
                OpenChangeSummaryItemHandler csViewHandler = new OpenChangeSummaryItemHandler(parent,
                viewProvider, csWrappers.ToArray());
                ContributedMenuItem csViewItem = csViewHandler.ContributedMenuItem;
                csViewItem.MenuGroup = MenuGroup.Open;
                menuItmes.Add(csViewItem);
            }

            /*Open in change set explorer view */
            IChangeSetExplorerViewProvider csExplorerProvider = ChangeSummaryUtil.GetChangeExplorerViewProvider();
            if (csExplorerProvider != null && csWrappers.Count > 0)
            {
                OpenChangeSetMenuContribution csExplorerDelegate = new OpenChangeSetMenuContribution(csExplorerProvider);
                Selection selection = Selection.Create(parent, csWrappers);
                // The contribution may return null for this selection, and then no explorer item
                // is added.
                ContributedMenuItem csExplorerMenuItem = csExplorerDelegate.GetContributedMenuItem(selection);
                if (csExplorerMenuItem != null)
                {
                    csExplorerMenuItem.MenuGroup = MenuGroup.Open;
                    menuItmes.Add(csExplorerMenuItem);
                }
            }

            // The result lists the compare items first, then any open items in the order they were
            // added.
            return menuItmes.ToArray();
        }

        // Find the ChangeSetWrapper for the selection.
        private static ChangeSetWrapper GetChangeSetWrapperForSelection(ChangeSummaryViewModel csViewModel, ChangeSummaryReviewEntry entry)
        {
            IDictionary<string, ChangeSetWrapper> idToCsWrapperMap = csViewModel.CsId2CsWrapperMap;
            // The ContainsKey check prevents a KeyNotFoundException, and a null entry or a null
            // map also yields null.
            return ((entry != null && idToCsWrapperMap != null && idToCsWrapperMap.ContainsKey(entry.ItemId)) ?
                idToCsWrapperMap[entry.ItemId] : null);
        }
    }
}
