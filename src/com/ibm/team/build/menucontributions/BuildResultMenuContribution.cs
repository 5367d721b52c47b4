/*
 * Contributes context menu entries for build results when every selected element is a
 * BuildResultWrapper. Abandon and Cancel go in the Manage group, Open and Open In Browser go in
 * the Open group, and Delete, Tag, Copy and Copy URL go in the OpenReveal group. Most entries pass
 * only the first selected element and are enabled only for a single selection. The two Open
 * entries pass the whole selection and are always enabled, so they also act on several results at
 * once. Every item gets its own command binding from BuildUICommandHandlers.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.commands;
using com.ibm.team.build.resources;
using com.ibm.team.build.ui;
using com.ibm.team.build.util;
using com.ibm.team.foundation.ui.registry;

namespace com.ibm.team.build.menucontributions
{

    /// <summary>
    /// The MenuContribution for contributing context menu entries to build result
    /// </summary>
    public class BuildResultMenuContribution : MenuContribution
    {
        /// <summary>
        /// Entries are appended to result in a fixed order. Each also gets a Relevance value,
        /// ranging from 220 for Abandon down to 6 for Copy URL.
        /// </summary>
        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            // If any selected element is not a BuildResultWrapper, the method returns before
            // touching result.
            if (!selection.AreAllOfType(typeof(BuildResultWrapper)))
            {
                return;
            }
            #region Abandon Build
            ContributedMenuItem abandonBuildMenuItem = new ContributedMenuItem();
            abandonBuildMenuItem.Header = BuildUIResourceUtil.AbandonBuild_Menu;
            abandonBuildMenuItem.MenuGroup = MenuGroup.Manage;
            abandonBuildMenuItem.SnapsToDevicePixels = true;
            // Abandon uses 220 and Cancel uses 210, the two highest relevance values this method
            // assigns within the Manage group.
            abandonBuildMenuItem.Relevance = 220;
            // With three results selected, Count is 3 and the entry stays visible but disabled,
            // because its parameter below carries only SelectedElements[0].
            abandonBuildMenuItem.IsEnabled = (selection.Count == 1);
            abandonBuildMenuItem.Command = BuildUICommands.AbandonBuild;
            abandonBuildMenuItem.CommandParameter = selection.SelectedElements[0];
            // The handler is bound on the item itself, so AbandonBuild is handled wherever the
            // menu appears.
            abandonBuildMenuItem.CommandBindings.Add(BuildUICommandHandlers.CreateAbandonBuildCommandBinding());

            result.Add(abandonBuildMenuItem);
            #endregion

            #region Cancel Build
            ContributedMenuItem CancelBuildMenuItem =
              new ContributedMenuItem();
            CancelBuildMenuItem.Header = BuildUIResourceUtil.CancelBuild_Menu;
            // Only Cancel and Delete get icons here, both looked up from BuildImageCollection by a
            // key constant.
            CancelBuildMenuItem.Icon = BuildImageCollection.GetImage(BuildImageCollection.CANCEL_BUILD);
            CancelBuildMenuItem.MenuGroup = MenuGroup.Manage;
            CancelBuildMenuItem.SnapsToDevicePixels = true;
            CancelBuildMenuItem.Relevance = 210;
            CancelBuildMenuItem.IsEnabled = (selection.Count == 1);
            CancelBuildMenuItem.Command = BuildUICommands.CancelBuild;
            CancelBuildMenuItem.CommandParameter = selection.SelectedElements[0];
            CancelBuildMenuItem.CommandBindings.Add(BuildUICommandHandlers.CreateCancelBuildCommandBinding());

            result.Add(CancelBuildMenuItem);
            #endregion

            #region Delete Build Result
            ContributedMenuItem deleteBuildResultMenuItem =
              new ContributedMenuItem();
            deleteBuildResultMenuItem.Header = BuildUIResourceUtil.DeleteBuildResult_Menu;
            deleteBuildResultMenuItem.Icon = BuildImageCollection.GetImage(BuildImageCollection.DELETE_BUILD);
            // Delete sits in OpenReveal with relevance 194, one below Tag at 195. Their relative
            // placement depends on how the menu framework orders by relevance.
            deleteBuildResultMenuItem.MenuGroup = MenuGroup.OpenReveal;
            deleteBuildResultMenuItem.SnapsToDevicePixels = true;
            deleteBuildResultMenuItem.Relevance = 194;
            deleteBuildResultMenuItem.IsEnabled = (selection.Count == 1);
            deleteBuildResultMenuItem.Command = BuildUICommands.DeleteBuildResult;
            deleteBuildResultMenuItem.CommandParameter = selection.SelectedElements[0];
            deleteBuildResultMenuItem.CommandBindings.Add(BuildUICommandHandlers.CreateDeleteBuildResultCommandBinding());

            result.Add(deleteBuildResultMenuItem);
            #endregion

            #region Tag Build Result
            ContributedMenuItem tagBuildResultMenuItem =
              new ContributedMenuItem();
            tagBuildResultMenuItem.Header = BuildUIResourceUtil.TagBuildResult_Menu;
            tagBuildResultMenuItem.MenuGroup = MenuGroup.OpenReveal;
            tagBuildResultMenuItem.SnapsToDevicePixels = true;
            tagBuildResultMenuItem.Relevance = 195;
            tagBuildResultMenuItem.IsEnabled = (selection.Count == 1);
            tagBuildResultMenuItem.Command = BuildUICommands.TagBuildResult;
            tagBuildResultMenuItem.CommandParameter = selection.SelectedElements[0];
            tagBuildResultMenuItem.CommandBindings.Add(BuildUICommandHandlers.CreateTagBuildResultCommandBinding());

            result.Add(tagBuildResultMenuItem);
            #endregion

            #region Open Build Result
            ContributedMenuItem openBuildResultMenuItem =
               new ContributedMenuItem();
            openBuildResultMenuItem.SnapsToDevicePixels = true;
            openBuildResultMenuItem.Header = BuildUIResources.OpenBuildResult_Menu;
            openBuildResultMenuItem.MenuGroup = MenuGroup.Open;
            // The whole SelectedElements collection is passed instead of element 0. This is why
            // the entry below is enabled unconditionally: selecting five results hands all five to
            // OpenBuildResult.
            openBuildResultMenuItem.CommandParameter = selection.SelectedElements;
            openBuildResultMenuItem.SnapsToDevicePixels = true;
            openBuildResultMenuItem.Relevance = 100;
            openBuildResultMenuItem.CommandBindings.Add(BuildUICommandHandlers.CreateOpenBuildResultCommandBinding());
            openBuildResultMenuItem.Command = BuildUICommands.OpenBuildResult;
            openBuildResultMenuItem.IsEnabled = true;

            result.Add(openBuildResultMenuItem);
            #endregion

            #region Open Build Result In Browser
            // Reuses the variable for a new item. The Open Build Result item already added to
            // result is unaffected.
            openBuildResultMenuItem =
               new ContributedMenuItem();
            openBuildResultMenuItem.SnapsToDevicePixels = true;
            openBuildResultMenuItem.Header = BuildUIResources.OpenBuildResultInBrowser_Menu;
            openBuildResultMenuItem.MenuGroup = MenuGroup.Open;
            // Like Open Build Result, the browser variant receives the full selection and ranks
            // one lower (99 versus 100).
            openBuildResultMenuItem.CommandParameter = selection.SelectedElements;
            openBuildResultMenuItem.SnapsToDevicePixels = true;
            openBuildResultMenuItem.Relevance = 99;
            openBuildResultMenuItem.CommandBindings.Add(BuildUICommandHandlers.CreateOpenBuildResultInBrowserCommandBinding());
            openBuildResultMenuItem.Command = BuildUICommands.OpenBuildResultInBrowser;
            openBuildResultMenuItem.IsEnabled = true;

            result.Add(openBuildResultMenuItem);
            #endregion

            #region Copy
            // Copy and Copy URL for build results use OpenReveal with relevances 7 and 6, and bind
            // build-result-specific commands (CopyBuildResult, CopyBuildResultUrl) rather than the
            // list-item ones.
            openBuildResultMenuItem = new ContributedMenuItem();
            openBuildResultMenuItem.SnapsToDevicePixels = true;
            openBuildResultMenuItem.Header = BuildUIResources.Copy_Menu;
            openBuildResultMenuItem.MenuGroup = MenuGroup.OpenReveal;
            openBuildResultMenuItem.Relevance = 7;
            // Only the first element is copied, so the item is enabled only when exactly one
            // result is selected.
            openBuildResultMenuItem.CommandParameter = selection.SelectedElements[0];
            openBuildResultMenuItem.SnapsToDevicePixels = true;
            openBuildResultMenuItem.CommandBindings.Add(BuildUICommandHandlers.CreateCopyBuildResultCommandBinding());
            openBuildResultMenuItem.Command = BuildUICommands.CopyBuildResult;
            openBuildResultMenuItem.IsEnabled = (selection.Count == 1);
            result.Add(openBuildResultMenuItem);
            #endregion
            #region Copy URL
            openBuildResultMenuItem = new ContributedMenuItem();
            openBuildResultMenuItem.SnapsToDevicePixels = true;
            openBuildResultMenuItem.Header = BuildUIResources.CopyURL_Menu;
            openBuildResultMenuItem.MenuGroup = MenuGroup.OpenReveal;
            openBuildResultMenuItem.Relevance = 6;
            openBuildResultMenuItem.CommandParameter = selection.SelectedElements[0];
            openBuildResultMenuItem.SnapsToDevicePixels = true;
            openBuildResultMenuItem.CommandBindings.Add(BuildUICommandHandlers.CreateCopyBuildResultUrlCommandBinding());
            openBuildResultMenuItem.Command = BuildUICommands.CopyBuildResultUrl;
            openBuildResultMenuItem.IsEnabled = (selection.Count == 1);
            result.Add(openBuildResultMenuItem);
            #endregion
        }
    }
}
