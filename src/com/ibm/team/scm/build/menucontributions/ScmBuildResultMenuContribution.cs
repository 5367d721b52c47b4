/*
 * For a selection of build results, fills the menu with nine items, each pairing a routed command
 * from ScmBuildCommands with a binding from ScmBuildCommandHandler attached to that item. The
 * command parameter is taken from the selection: one build for most items, the whole selection for
 * the build comparison. MenuGroup and Relevance place each item, and IsEnabled reflects the
 * selection count. Nothing is kept between calls; every call builds new items and binding objects,
 * and the early returns must come before any element of the selection is read.
 */
namespace com.ibm.team.scm.build.menucontributions {
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;

    using com.ibm.team.build.client.wrappers;
    using com.ibm.team.build.ui;
    using com.ibm.team.foundation.ui.contributionloader;
    using com.ibm.team.foundation.ui.registry;
    using com.ibm.team.scm.build.commands;
    using com.ibm.team.scm.common.wrappers;
    using com.ibm.team.scm.ui;

    /// <summary>
    /// Adds the SCM open, compare and create commands to the context menu for build results.
    /// </summary>
    class ScmBuildResultMenuContribution : MenuContributionExtension {
        /// <summary>
        /// Only ties the contribution to BuildResultWrapper; unlike the build definition
        /// contribution, it registers no provider.
        /// </summary>
        public ScmBuildResultMenuContribution() : base(typeof(BuildResultWrapper)) {
        }

        /// <summary>
        /// Items are always added once the selection holds only build results, and IsEnabled greys
        /// out those that need a different selection count.
        /// </summary>
        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result) {
            // Must stay ahead of the item creation below, which reads SelectedElements[0] and
            // would have no element to read on an empty selection.
            if (selection.Count == 0) {
                return;
            }

            // A mixed selection gets no items at all, so the handlers can assume a
            // BuildResultWrapper parameter.
            if (!selection.AreAllOfType(typeof(BuildResultWrapper))) {
                // Returning here leaves result untouched, so a selection that mixes build results
                // with other items shows none of these entries.
                return;
            }

            // SelectedElements[0] is read even when several items are selected; the item is then
            // disabled, so the parameter goes unused.
            ContributedMenuItem openRepoWorkspaceMenuItem = new ContributedMenuItem() {
                Header = BuildUIResourceUtil.OpenRepoWorkspace_Menu,
                MenuGroup = MenuGroup.OPEN,
                SnapsToDevicePixels = true,
                IsEnabled = selection.Count == 1,
                Relevance = 99,
                Command = ScmBuildCommands.OpenRepoWorkspace,
                CommandParameter = selection.SelectedElements[0],

            };
            // Each item carries its own command binding, so the command runs only through this
            // menu item and not through a window-level binding.
            openRepoWorkspaceMenuItem.CommandBindings.Add(ScmBuildCommandHandler.CreateOpenRepoWorkspaceCommandBinding());
            // Relevance 99 and 98 put the two OPEN items in a fixed order, workspace first and
            // snapshot second.
            result.Add(openRepoWorkspaceMenuItem);

            ContributedMenuItem openBuildSnapshotMenuItem = new ContributedMenuItem() {
                Header = BuildUIResourceUtil.OpenBuildSnapshot_Menu,
                MenuGroup = MenuGroup.OPEN,
                SnapsToDevicePixels = true,
                IsEnabled = selection.Count == 1,
                Relevance = 98,
                Command = ScmBuildCommands.OpenBuildSnapshot,
                CommandParameter = selection.SelectedElements[0],

            };
            // The binding factory has to match the item's Command; WPF does not route a command to
            // a binding for a different command, so the item would stay unable to run.
            openBuildSnapshotMenuItem.CommandBindings.Add(ScmBuildCommandHandler.CreateOpenBuildSnapshotCommandBinding());
            result.Add(openBuildSnapshotMenuItem);

            // The three compare items share relevance 200, so their order among themselves is not
            // set by relevance.
            ContributedMenuItem compareWithWorkspaceOrStreamMenuItem = new ContributedMenuItem() {
                Header = BuildUIResourceUtil.CompareWithWorkspaceOrStream_Menu,
                MenuGroup = MenuGroup.COMPARE,
                SnapsToDevicePixels = true,
                Relevance = 200,
                IsEnabled = selection.Count == 1,
                Command = ScmBuildCommands.CompareWithWorkspaceOrStream,
                CommandParameter = selection.SelectedElements[0],

            };
            // Same pattern as the open items: the binding is attached before the item is added to
            // result.
            compareWithWorkspaceOrStreamMenuItem.CommandBindings.Add(ScmBuildCommandHandler.CreateCompareWithWorkspaceOrStreamCommandBinding());
            result.Add(compareWithWorkspaceOrStreamMenuItem);

            ContributedMenuItem compareWithLatestInStreamMenuItem = new ContributedMenuItem() {
                Header = BuildUIResourceUtil.CompareWithLatestInStream_Menu,
                MenuGroup = MenuGroup.COMPARE,
                SnapsToDevicePixels = true,
                Relevance = 200,
                IsEnabled = selection.Count == 1,
                Command = ScmBuildCommands.CompareWithLatestInStream,
                CommandParameter = selection.SelectedElements[0],
            };
            // Like the other compare items, this one is enabled only when exactly one build is
            // selected.
            compareWithLatestInStreamMenuItem.CommandBindings.Add(ScmBuildCommandHandler.CreateCompareWithLatestInStreamCommandBinding());
            result.Add(compareWithLatestInStreamMenuItem);

            ContributedMenuItem compareWithSnapshotMenuItem = new ContributedMenuItem() {
                Header = BuildUIResourceUtil.CompareWithSnapshot_Menu,
                MenuGroup = MenuGroup.COMPARE,
                SnapsToDevicePixels = true,
                Relevance = 200,
                IsEnabled = selection.Count == 1,
                Command = ScmBuildCommands.CompareWithSnapshot,
                CommandParameter = selection.SelectedElements[0],
            };
            // Like the other single-build compare items, it is passed the first selected build as
            // its parameter.
            compareWithSnapshotMenuItem.CommandBindings.Add(ScmBuildCommandHandler.CreateCompareWithSnapshotCommandBinding());
            result.Add(compareWithSnapshotMenuItem);

            // Unlike the other items, this one takes the whole SelectedElements collection and
            // needs exactly two builds. Example: with two builds selected it is the only enabled
            // item; with one build it is disabled and the other eight are enabled; with three
            // builds all nine are disabled.
            ContributedMenuItem compareBuildResultMenuItem = new ContributedMenuItem() {
                Header = BuildUIResourceUtil.CompareBuilds_Menu,
                MenuGroup = MenuGroup.COMPARE,
                SnapsToDevicePixels = true,
                Relevance = 199,
                IsEnabled = selection.Count == 2,
                Command = ScmBuildCommands.CompareBuilds,
                CommandParameter = selection.SelectedElements,
            };
            // Its handler gets a collection rather than a single BuildResultWrapper, so it must
            // not be bound to one of the single-build commands.
            compareBuildResultMenuItem.CommandBindings.Add(ScmBuildCommandHandler.CreateCompareBuildResultCommandBinding());
            result.Add(compareBuildResultMenuItem);

            // The stream, workspace and show changes items are in the COMPARE group; relevance 198
            // down to 196 keeps them in that order after the compare items.
            ContributedMenuItem newStreamFromBuildMenuItem = new ContributedMenuItem() {
                Header = BuildUIResourceUtil.NewStreamFromBuild_Menu,
                Icon = SCMImageCollection.GetImage("new_strm_pal16.gif"),
                MenuGroup = MenuGroup.COMPARE,
                SnapsToDevicePixels = true,
                Relevance = 198,
                IsEnabled = selection.Count == 1,
                Command = ScmBuildCommands.CreateNewStream,
                CommandParameter = selection.SelectedElements[0],
            };
            // CreateNewStream sends the command named "CreateNewStreamFromBuild", so that name,
            // not the field name, is what identifies the command this binding handles.
            newStreamFromBuildMenuItem.CommandBindings.Add(ScmBuildCommandHandler.CreateNewStreamCommandBinding());
            result.Add(newStreamFromBuildMenuItem);

            // Like the stream item, this one sets an Icon from SCMImageCollection; the open and
            // compare items set none.
            ContributedMenuItem newWorkspaceFromBuildMenuItem = new ContributedMenuItem() {
                Header = BuildUIResourceUtil.NewWorksapceFromBuild_Menu,
                Icon = SCMImageCollection.GetImage("new_wrksp_pal16.gif"),
                MenuGroup = MenuGroup.COMPARE,
                SnapsToDevicePixels = true,
                Relevance = 197,
                IsEnabled = selection.Count == 1,
                Command = ScmBuildCommands.NewWorksapceFromBuild,
                CommandParameter = selection.SelectedElements[0],
            };
            // The command field and its binding factory are spelled differently
            // (NewWorksapceFromBuild, CreateNewWorkspaceCommandBinding); keep both as they stand
            // when matching them.
            newWorkspaceFromBuildMenuItem.CommandBindings.Add(ScmBuildCommandHandler.CreateNewWorkspaceCommandBinding());
            result.Add(newWorkspaceFromBuildMenuItem);

            // With the lowest relevance, 196, this is the last item in the COMPARE group.
            ContributedMenuItem showChangesForBuildMenuItem = new ContributedMenuItem() {
                Header = BuildUIResourceUtil.ShowChangesForBuild_Menu,
                Icon = SCMImageCollection.GetImage("change_obj.gif"),
                MenuGroup = MenuGroup.COMPARE,
                SnapsToDevicePixels = true,
                Relevance = 196,
                IsEnabled = selection.Count == 1,
                Command = ScmBuildCommands.ShowChangesForBuild,
                CommandParameter = selection.SelectedElements[0],
            };
            // This is the last binding added; result then holds all nine items in the order they
            // were created.
            showChangesForBuildMenuItem.CommandBindings.Add(ScmBuildCommandHandler.CreateShowChangesCommandBinding());
            result.Add(showChangesForBuildMenuItem);
        }
    }
}
