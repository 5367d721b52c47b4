/*
 * Adds Copy and Copy URL context menu entries when every selected element is a URLItem. Both items
 * act on the first selected element, are enabled only for a single selection, and sit in the
 * OpenReveal group with relevances 7 and 6.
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
    /// The MenuContribution for contributing context menu entries to list of build URL items (like logs, reports)
    /// </summary>
    public class BuildURLItemMenuContribution : MenuContribution
    {
        /// <summary>
        /// Appends two items to result, or nothing when the selection check fails.
        /// </summary>
        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            // A selection mixing URLItem with other types adds no entries here.
            if (!selection.AreAllOfType(typeof(URLItem)))
            {
                return;
            }
            #region Copy
            ContributedMenuItem copyMenuItem = new ContributedMenuItem();
            copyMenuItem.SnapsToDevicePixels = true;
            copyMenuItem.Header = BuildUIResources.Copy_Menu;
            copyMenuItem.MenuGroup = MenuGroup.OpenReveal;
            copyMenuItem.Relevance = 7;
            copyMenuItem.CommandParameter = selection.SelectedElements[0];
            copyMenuItem.SnapsToDevicePixels = true;
            // This reuses the CopyListItem command that download items also use, but binds a
            // different handler (CreateCopyItemCommandBinding). The binding on each menu item
            // decides which code runs for the shared command.
            copyMenuItem.CommandBindings.Add(BuildUICommandHandlers.CreateCopyItemCommandBinding());
            copyMenuItem.Command = BuildUICommands.CopyListItem;
            copyMenuItem.IsEnabled = (selection.Count == 1);
            result.Add(copyMenuItem);
            #endregion
            #region Copy URL
            copyMenuItem = new ContributedMenuItem();
            copyMenuItem.SnapsToDevicePixels = true;
            copyMenuItem.Header = BuildUIResources.CopyURL_Menu;
            copyMenuItem.MenuGroup = MenuGroup.OpenReveal;
            copyMenuItem.Relevance = 6;
            copyMenuItem.CommandParameter = selection.SelectedElements[0];
            copyMenuItem.SnapsToDevicePixels = true;
            // CopyListItemURL is likewise shared with download items and is resolved here through
            // the URL-item-specific binding.
            copyMenuItem.CommandBindings.Add(BuildUICommandHandlers.CreateCopyItemURLCommandBinding());
            copyMenuItem.Command = BuildUICommands.CopyListItemURL;
            copyMenuItem.IsEnabled = (selection.Count == 1);
            result.Add(copyMenuItem);
            #endregion
        }
    }
}
