using System.Collections.Generic;
using System.Linq;
using com.ibm.team.filesystem.rich.rest.dto;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.ui.historyview;
using com.ibm.team.scm.ui.historyview.view;
using Xunit;

namespace Tests.ScmViews
{
    // The states of a file inside a change set, which the history view lists below the file's
    // history when a change set is selected.
    public class HistoryViewTests
    {
        [Fact]
        public void IntermediateStatesComeNewestFirstAndNameWhoDeletedAContent()
        {
            ScmIntermediateHistory history = new ScmIntermediateHistory
            {
                History = new[]
                {
                    new ScmIntermediateChangeNode { StateId = "s0", ChangeSetId = "cs", Type = IntermediateChangeSetStateViewItem.INITIAL_TYPE },
                    new ScmIntermediateChangeNode { StateId = "s1", ChangeSetId = "cs", Type = IntermediateChangeSetStateViewItem.MODIFIED_TYPE },
                },
            };
            ContentStatusDTO[] statuses =
            {
                new ContentStatusDTO { Status = "deleted", DeletedByContributorId = "_bob", DeletedOn = 5 },
                new ContentStatusDTO { Status = "present" },
            };
            ChangeSetHistoryProvider provider = new ChangeSetHistoryProvider(null);

            List<IntermediateChangeSetStateViewItem> entries = provider.GetIntermediateChangeSetEntries(history, statuses);

            Assert.Equal(new[] { "s1", "s0" }, entries.Select(e => e.ChangeSetStateId));
            Assert.False(entries[0].IsContentDeleted);
            Assert.True(entries[1].IsContentDeleted);
            Assert.Equal("_bob", entries[1].DeletedByContributorName);
            // A status list that does not match the states gives no entries.
            Assert.Empty(provider.GetIntermediateChangeSetEntries(history, statuses.Take(1).ToArray()));
        }
    }
}
