/*
 * These tests drive the tree, filter, clipboard, preference and work-item URL helpers directly and
 * check only their outputs. Tree items and filters are compared through the same comparer or
 * CompareTo that a sort uses. The preference test writes to a scratch folder and points
 * XDG_CONFIG_HOME there, restoring the variable before it deletes the folder. Each test builds its
 * own objects, so no state is shared between them.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using RTCShellPreferencesManager = com.ibm.team.foundation.core.explorer.preferences.RTCShellPreferencesManager;
using com.ibm.team.foundation.core.preferences;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.filters;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.workitem.ui.operationhandlers;
using Tests.core;
using Xunit;

namespace Tests.ui
{
    // Logic under the shared UI frame that runs without WPF: how tree nodes and filter menus are
    // ordered, and how the Explorer host keeps its compare-tool options.
    [Collection(RepositoryClientCollection.Name)]
    public class UiFrameTests
    {
        private static TreeItem Node(string name, string groupOrder)
        {
            TreeItem item = new TreeItem(name, null, null);
            item.GroupOrder = groupOrder;
            return item;
        }

        [Fact]
        public void TreeItemsSortByGroupBeforeName()
        {
            List<TreeItem> items = new List<TreeItem>
            {
                Node("Streams", "2"), Node("beta", ""), Node("Plans", "1"), Node("alpha", ""), Node("Builds", "1")
            };

            items.Sort(new TreeItemComparator());

            // Empty group orders sort first, then "1", then "2"; inside a group, names decide, so
            // alpha comes before beta and Builds before Plans.
            Assert.Equal(new[] { "alpha", "beta", "Builds", "Plans", "Streams" }, items.Select(i => i.Name).ToArray());
        }

        [Fact]
        public void TreeItemsSortByTheirSortAttributeNotTheirLabel()
        {
            TreeItem renamed = Node("Zeta (3 unresolved)", "");
            // By label, "Zeta (3 unresolved)" would follow "Beta"; the sort attribute "Alpha" must
            // put it first.
            renamed.SortAttribute = "Alpha";
            List<TreeItem> items = new List<TreeItem> { Node("Beta", ""), renamed };

            items.Sort(new TreeItemComparator());

            Assert.Same(renamed, items[0]);
        }

        [Fact]
        public void RefreshingALeafChildTellsTheParentList()
        {
            TreeItem parent = Node("Streams", "");
            TreeItem child = new TreeItem("main", null, parent);
            parent.Add(child);
            List<NotifyCollectionChangedAction> seen = new List<NotifyCollectionChangedAction>();
            parent.CollectionChanged += (sender, e) => seen.Add(e.Action);

            // The child already sits at index 0, and the refresh must raise exactly one Move
            // notification rather than a Remove and Add pair or a Reset.
            parent.RefreshTreeItem(child, 0);

            Assert.Equal(NotifyCollectionChangedAction.Move, Assert.Single(seen));
        }

        [Fact]
        public void ClipboardHtmlFragmentHoldsTheWholeEscapedLink()
        {
            string html = ClipboardUtils.StringToHtmlObjectConverter("\u8a2d\u8a08 <draft>", "https://server/ccm/item?id=1");
            // StartFragment and EndFragment are read as byte offsets into the UTF-8 encoding, so
            // the two CJK characters, three bytes each, would shift an offset counted in
            // characters.
            int start = int.Parse(Regex.Match(html, @"StartFragment:(\d+)").Groups[1].Value);
            int end = int.Parse(Regex.Match(html, @"EndFragment:(\d+)").Groups[1].Value);

            string fragment = Encoding.UTF8.GetString(Encoding.UTF8.GetBytes(html), start, end - start);

            Assert.StartsWith("<a href=", fragment);
            // The angle brackets of the link text come out escaped, while the CJK characters stay
            // as they are.
            Assert.EndsWith("\u8a2d\u8a08 &lt;draft&gt;</a>", fragment);
        }

        [Fact]
        public void FiltersOrderBySortOrderWhenBothHaveOneAndOtherwiseByName()
        {
            ItemViewerFilter unread = new ItemViewerFilter(null, "unread", "Unread", ItemViewerFilter.GROUP_HIDE, true, null);
            ItemViewerFilter old = new ItemViewerFilter(null, "old", "Old items", ItemViewerFilter.GROUP_HIDE, false, null);
            // Unlike the two above, these two filters are built with a sort order (1 and 2) before
            // the last argument.
            ItemViewerFilter first = new ItemViewerFilter(null, "mine", "Modified by me", ItemViewerFilter.GROUP_DISPLAY, true, 1, null);
            ItemViewerFilter second = new ItemViewerFilter(null, "all", "All", ItemViewerFilter.GROUP_DISPLAY, true, 2, null);

            List<ItemViewerFilter> byName = new List<ItemViewerFilter> { unread, old };
            byName.Sort();
            List<ItemViewerFilter> bySortOrder = new List<ItemViewerFilter> { second, first };
            bySortOrder.Sort();

            Assert.Equal(new[] { old, unread }, byName);
            // By name, "All" would come before "Modified by me"; sort order 1 puts "Modified by
            // me" first even though the list starts reversed.
            Assert.Equal(new[] { first, second }, bySortOrder);
            // The fifth constructor argument becomes IsFilterEnabled.
            Assert.True(unread.IsFilterEnabled);
            Assert.False(old.IsFilterEnabled);
        }

        [Fact]
        public void FiltersWithTheSameSortOrderCompareByName()
        {
            ItemViewerFilter mine = new ItemViewerFilter(null, "mine", "Modified by me", ItemViewerFilter.GROUP_DISPLAY, true, 1, null);
            // Both filters have sort order 1, so the tie falls to the name, and "All" sorts before
            // "Modified by me".
            ItemViewerFilter all = new ItemViewerFilter(null, "all", "All", ItemViewerFilter.GROUP_DISPLAY, true, 1, null);

            Assert.Equal(0, mine.CompareTo(mine));
            Assert.True(all.CompareTo(mine) < 0);
            Assert.True(mine.CompareTo(all) > 0);
        }

        [Fact]
        public void ExplorerCompareToolOptionsSurviveStoreAndReload()
        {
            // A GUID in the folder name keeps this run apart from any other run.
            string folder = Path.Combine(Path.GetTempPath(), "uiframe-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, "shell.prefs");
            // The preferences code also makes its folder under the user's application data;
            // under Mono that follows XDG_CONFIG_HOME, which keeps it in the scratch folder.
            string configHome = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", folder);
            // The finally block restores the variable and removes the folder even when an
            // assertion fails.
            try
            {
                RTCShellPreferencesManager manager = new RTCShellPreferencesManager(file);
                // Shell mode is stored by its own Store call, separate from the compare-tool
                // options stored below.
                manager.GetRTCShellModePreferences().IsBasicMode = false;
                manager.StoreShellModePreferences();
                ExternalCompareToolPreferences compare = manager.GetExternalEditorPreferences();
                compare.UseExternalEditor = true;
                compare.ExternalEditorFilterInstruction = ExternalCompareToolPreferences.WHEN_MATCHES_FILTER;
                compare.ExternalEditorFilter = "*.cs;*.xaml";
                compare.CompareProperties = ExternalCompareToolPreferences.COMPARE_PROPERTIES_NEVER;
                manager.StoreExternalCompareEditor();

                // Loading starts from the defaults and applies what was stored.
                manager.LoadShellPreferences();

                ExternalCompareToolPreferences reloaded = manager.GetExternalEditorPreferences();
                Assert.True(reloaded.UseExternalEditor);
                Assert.Equal(ExternalCompareToolPreferences.WHEN_MATCHES_FILTER, reloaded.ExternalEditorFilterInstruction);
                Assert.Equal("*.cs;*.xaml", reloaded.ExternalEditorFilter);
                Assert.Equal(ExternalCompareToolPreferences.COMPARE_PROPERTIES_NEVER, reloaded.CompareProperties);
                // This checks that the filter reached the file on disk, not only the object in
                // memory.
                Assert.Contains("*.cs;*.xaml", File.ReadAllText(file));
            }
            finally
            {
                // The saved value may be null, and SetEnvironmentVariable then removes the
                // variable again.
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", configHome);
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void WorkItemIdIsReadAfterAQuestionMarkEarlierInTheUrl()
        {
            string itemId;
            // The URL has a "?lang=en" query before the "#" fragment; the id must still be read
            // from what follows the given path segment.
            WorkItemURIUtil.GetItemIdFromUrl("https://host/ccm/web?lang=en#/resource/itemOid/com.ibm.team.workitem.WorkItem/_wi1",
                "/resource/itemOid/com.ibm.team.workitem.WorkItem/", out itemId);

            Assert.Equal("_wi1", itemId);
        }
    }
}
