/*
 * These tests build compile components from contributions, hand them to a compile data provider,
 * and check which tree items it shows as the two filter flags change. After CreateRootItems has
 * received the list, later GetRootItems calls rebuild the tree from that same list under the
 * current flags. Roots come back in name order whatever order the list has.
 */
using System.Collections.Generic;
using System.Linq;
using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.client.wrappers.compilation;
using com.ibm.team.build.ui.providers;
using com.ibm.team.build.ui.util;
using com.ibm.team.foundation.ui;
using Xunit;

namespace Tests.workitemui
{
    // The compile tab of the build result editor: which components and contributions its tree
    // shows for the "show successful" and "show warnings" filters.
    public class BuildResultCompileTreeTests
    {
        private static CompileComponentWrapper Component(string name, params CompileContributionWrapper[] contributions)
        {
            // A component's error and warning totals are the sums over its contributions, so
            // "core" gets 3 errors and 1 warning.
            return new CompileComponentWrapper(contributions.ToList(), name,
                contributions.Sum(c => c.ErrorCount), contributions.Sum(c => c.WarningCount));
        }

        private static CompileContributionWrapper Contribution(string name, int errors, int warnings)
        {
            // The id is the name plus "-id", and the two flags are set whenever the error or
            // warning count is above zero.
            return new CompileContributionWrapper(name + "-id", name, errors, warnings, errors > 0, warnings > 0);
        }

        private static string[] Names(IEnumerable<TreeItem> items)
        {
            // Only CompileTreeViewItem entries count here; any other kind of tree item is left out
            // of the names.
            return items.Where(i => i is CompileTreeViewItem).Select(i => i.Name).ToArray();
        }

        [Fact]
        public void ShowsErrorsAlwaysAndWarningsOrSuccessesByTheFilters()
        {
            List<CompileComponentWrapper> components = new List<CompileComponentWrapper>
            {
                Component("ui", Contribution("ui.dll", 0, 2), Contribution("ui.tests.dll", 0, 0)),
                Component("core", Contribution("core.dll", 3, 1), Contribution("core.tests.dll", 0, 0)),
                Component("docs", Contribution("docs", 0, 0)),
            };
            CompileDataProvider provider = new CompileDataProvider(new BuildResultWrapper("https://server/ccm"));

            // With both flags off, only errors show: "core" alone, holding only core.dll.
            provider.SetFlags(false, false);
            List<TreeItem> roots = provider.CreateRootItems(components);
            Assert.Equal(new[] { "core" }, Names(roots));
            Assert.Equal(new[] { "core.dll" }, Names(roots[0]));

            // Turning on the second flag adds warnings: "ui" appears with ui.dll, while its clean
            // ui.tests.dll stays hidden.
            provider.SetFlags(false, true);
            roots = provider.GetRootItems();
            Assert.Equal(new[] { "core", "ui" }, Names(roots));
            Assert.Equal(new[] { "ui.dll" }, Names(roots[1]));

            // Turning on the first flag as well adds the clean items, such as the error-free
            // "docs" and core.tests.dll.
            provider.SetFlags(true, true);
            roots = provider.GetRootItems();
            Assert.Equal(new[] { "core", "docs", "ui" }, Names(roots));
            Assert.Equal(new[] { "core.dll", "core.tests.dll" }, Names(roots[0]));
        }
    }
}
