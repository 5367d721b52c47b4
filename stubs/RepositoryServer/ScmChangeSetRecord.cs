// Stand-in for the team repository server, for tests and the example: one change set it holds.
using System;
using System.Collections.Generic;

namespace RepositoryServerStub
{
    /// <summary>
    /// A change set: the changes of one component that were checked in together. While it is
    /// active, more check-ins may go into it; delivering it completes it.
    /// </summary>
    internal sealed class ScmChangeSetRecord
    {
        public string ItemId;
        public string StateId;
        public string ComponentId;
        public string AuthorItemId;
        public string Comment = string.Empty;
        public DateTime Created;
        public DateTime Modified;
        public bool Active;

        /// <summary>The changes in the order the versionables were first changed.</summary>
        public readonly List<ScmChange> Changes = new List<ScmChange>();

        /// <summary>The work items the change set is linked to (item ids).</summary>
        public readonly List<string> WorkItemIds = new List<string>();

        /// <summary>The change requests (OSLC) the change set is linked to: their address and comment.</summary>
        public readonly List<KeyValuePair<string, string>> ChangeRequests = new List<KeyValuePair<string, string>>();
    }

    /// <summary>
    /// The change of one versionable in a change set: the state before (null: added) and after
    /// (null: deleted).
    /// </summary>
    internal sealed class ScmChange
    {
        public string ItemId;
        public string Kind;
        public string BeforeStateId;
        public string AfterStateId;

        /// <summary>The states merged into the after state when a conflict was resolved.</summary>
        public readonly List<string> MergeStateIds = new List<string>();
    }
}
