/*
 * Checks two change summary helpers. One sorts an item's changes by the last-change date of their
 * change sets; the other extracts path request lists from a component report.
 */
using System.Collections.Generic;
using System.Linq;
using com.ibm.team.filesystem.changesummary.util;
using com.ibm.team.scm.rich.rest.dto;
using Xunit;

namespace Tests.ScmViews
{
    // The change summary lists the changes of an item in the order their change sets were last
    // changed.
    public class ChangeSummaryTests
    {
        [Fact]
        public void ChangesOfAnItemAreSortedOldestChangeSetFirstUndatedBeforeDated()
        {
            // Change set "c" has no LastChangeDate, and "a" is a month older than "b".
            Dictionary<string, ScmConsolidatedChangeSetInfo> changeSets = new Dictionary<string, ScmConsolidatedChangeSetInfo>
            {
                { "a", new ScmConsolidatedChangeSetInfo { ItemId = "a", LastChangeDate = "2024-01-01T10:00:00" } },
                { "b", new ScmConsolidatedChangeSetInfo { ItemId = "b", LastChangeDate = "2024-02-01T10:00:00" } },
                { "c", new ScmConsolidatedChangeSetInfo { ItemId = "c" } },
            };
            ScmConsolidatedItemChanges item = new ScmConsolidatedItemChanges
            {
                Changes = new[] { "b", "a", "c" }.Select(id => new ScmConsolidatedChangeInfo { ChangeSetId = id }).ToArray(),
            };

            ScmConsolidatedChangeInfo[] sorted = ChangeSummaryUtil.SortChangeSets(item, changeSets);

            // From the input order b, a, c, the undated "c" comes first, then "a" before "b" by
            // date.
            Assert.Equal(new[] { "c", "a", "b" }, sorted.Select(c => c.ChangeSetId));
            // An item with no Changes array gives null rather than an empty array.
            Assert.Null(ChangeSummaryUtil.SortChangeSets(new ScmConsolidatedItemChanges(), changeSets));
        }

        [Fact]
        public void AComponentReportWithoutItemChangesOrChangeSetsGivesEmptyPathRequestLists()
        {
            string[] parentIds, changeSetIds, changedParentIds;
            // An empty report still returns true and fills all three out parameters with empty,
            // non-null arrays.
            Assert.True(ChangeSummaryUtil.ExtractParentPathInputInfo(new ScmConsolidatedChangesComponentReport(), out parentIds, out changeSetIds, out changedParentIds));
            Assert.Empty(parentIds);
            Assert.Empty(changeSetIds);
            Assert.Empty(changedParentIds);
        }
    }
}
