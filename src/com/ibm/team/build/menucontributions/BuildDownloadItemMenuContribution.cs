/*
 * Adds four context menu entries for download items when every selected element is a DownloadItem:
 * Copy, Copy URL, Open and Open With External. Each entry carries its own command binding from
 * BuildUICommandHandlers and the first selected element as its parameter. The entries are enabled
 * only for a single selection. Copy and Copy URL go in the CopyOpen group, and Open and Open With
 * External go in the OpenReveal group.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.commands;
using com.ibm.team.build.data;
using com.ibm.team.build.resources;
using com.ibm.team.build.util;
using com.ibm.team.foundation.ui.registry;

namespace com.ibm.team.build.menucontributions
{

    /// <summary>
    /// The MenuContribution for contributing context menu entries to build download item
    /// </summary>
    public sealed class BuildDownloadItemMenuContribution : MenuContribution
    {
        /// <summary>
        /// Appends entries to the caller's result collection rather than returning them, so when
        /// the selection does not qualify, the collection is left unchanged.
        /// </summary>
        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            // A mixed selection, for example a DownloadItem plus a URLItem, fails this check, so
            // this contribution adds nothing for it.
            if (!selection.AreAllOfType(typeof(DownloadItem)))
            {
                return;
            }
            #region Copy
            ContributedMenuItem copyMenuItem = new ContributedMenuItem();
            copyMenuItem.SnapsToDevicePixels = true;
            copyMenuItem.Header = BuildUIResources.Copy_Menu;
            copyMenuItem.MenuGroup = MenuGroup.CopyOpen;
            copyMenuItem.Relevance = 7;
            // Only the first selected element becomes the command parameter, even when more are
            // selected. Because of that, the item is disabled on multi-selection by the IsEnabled
            // line below.
            copyMenuItem.CommandParameter = selection.SelectedElements[0];
            copyMenuItem.SnapsToDevicePixels = true;
            // The binding is attached to the menu item itself, so the CopyListItem command is
            // handled here for download items without needing a handler higher in the visual tree.
            copyMenuItem.CommandBindings.Add(BuildUICommandHandlers.CreateCopyDownloadItemCommandBinding());
            copyMenuItem.Command = BuildUICommands.CopyListItem;
            // With two selected download items, Count is 2, so the entry is shown but greyed out.
            copyMenuItem.IsEnabled = (selection.Count == 1);
            result.Add(copyMenuItem);
            #endregion
            #region Copy URL
            copyMenuItem = new ContributedMenuItem();
            copyMenuItem.SnapsToDevicePixels = true;
            copyMenuItem.Header = BuildUIResources.CopyURL_Menu;
            copyMenuItem.MenuGroup = MenuGroup.CopyOpen;
            copyMenuItem.Relevance = 6;
            copyMenuItem.CommandParameter = selection.SelectedElements[0];
            copyMenuItem.SnapsToDevicePixels = true;
            copyMenuItem.CommandBindings.Add(BuildUICommandHandlers.CreateCopyDownloadItemURLCommandBinding());
            copyMenuItem.Command = BuildUICommands.CopyListItemURL;
            copyMenuItem.IsEnabled = (selection.Count == 1);
            result.Add(copyMenuItem);
            #endregion
            #region Open
            // The variable is reused for a new item. The previous instance has already been added
            // to result, so replacing the reference does not affect it.
            copyMenuItem = new ContributedMenuItem();
            copyMenuItem.SnapsToDevicePixels = true;
            copyMenuItem.Header = BuildUIResources.Open_Menu;
            copyMenuItem.MenuGroup = MenuGroup.OpenReveal;
            // Within OpenReveal, Open uses relevance 6 and Open With External uses 7, the same
            // pair of values that Copy URL and Copy use in CopyOpen.
            copyMenuItem.Relevance = 6;
            copyMenuItem.CommandParameter = selection.SelectedElements[0];
            copyMenuItem.SnapsToDevicePixels = true;
            copyMenuItem.CommandBindings.Add(BuildUICommandHandlers.CreateOpenDownloadItemCommandBinding());
            copyMenuItem.Command = BuildUICommands.OpenListItem;
            copyMenuItem.IsEnabled = (selection.Count == 1);
            result.Add(copyMenuItem);
            #endregion
            #region Open With External
            copyMenuItem = new ContributedMenuItem();
            copyMenuItem.SnapsToDevicePixels = true;
            copyMenuItem.Header = BuildUIResources.Open_With_External_Menu;
            copyMenuItem.MenuGroup = MenuGroup.OpenReveal;
            copyMenuItem.Relevance = 7;
            copyMenuItem.CommandParameter = selection.SelectedElements[0];
            copyMenuItem.SnapsToDevicePixels = true;
            copyMenuItem.CommandBindings.Add(BuildUICommandHandlers.CreateOpenDownloadItemInExternalCommandBinding());
            copyMenuItem.Command = BuildUICommands.OpenWithExternalListItem;
            copyMenuItem.IsEnabled = (selection.Count == 1);
            result.Add(copyMenuItem);
            #endregion
        }
    }
}
