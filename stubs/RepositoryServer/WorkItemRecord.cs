// Stand-in for the team repository server, for tests and the example: a work item and what hangs on
// it (comments, links, the history of its changes), and a stored work item query.
using System;
using System.Collections.Generic;

namespace RepositoryServerStub
{
    internal sealed class WorkItemRecord
    {
        public string ItemId;
        public string StateId;
        public int Id;
        public string ProjectAreaId;
        public string TypeId;
        public string Summary;
        public string Description = string.Empty;
        public string State;
        public string OwnerItemId;
        public string CreatorItemId;
        public string Tags = string.Empty;
        public DateTime Created;
        public DateTime Modified;

        /// <summary>Attributes the stand-in keeps as text only (priority, severity, custom ones).</summary>
        public readonly Dictionary<string, string> OtherAttributes = new Dictionary<string, string>(StringComparer.Ordinal);
        public readonly List<CommentRecord> Comments = new List<CommentRecord>();
        public readonly List<LinkRecord> Links = new List<LinkRecord>();
        public readonly List<ChangeRecord> History = new List<ChangeRecord>();
    }

    internal sealed class CommentRecord
    {
        public string CreatorItemId;
        public DateTime Created;
        public string Text;
    }

    /// <summary>
    /// A link of a work item: its type, which end the other item is at, and the other item (a work
    /// item or another item by item id, or a URI).
    /// </summary>
    internal sealed class LinkRecord
    {
        public string TypeId;
        public string End;
        public string TargetItemId;
        public string Uri;
        public string Comment;
    }

    /// <summary>One save of a work item: who, when, and what changed (one line per change).</summary>
    internal sealed class ChangeRecord
    {
        public string ModifiedByItemId;
        public DateTime Modified;
        public readonly List<string> Lines = new List<string>();
    }

    /// <summary>
    /// A stored query: its owner and project area, and the conditions a work item must meet, each
    /// <c>attribute</c> <c>=</c>, <c>!=</c> or <c>~</c> (contains) a value.
    /// </summary>
    internal sealed class QueryRecord
    {
        public string ItemId;
        public string StateId;
        public string ProjectAreaId;
        public string OwnerItemId;
        public string Name;
        public string Description = string.Empty;
        public readonly List<QueryCondition> Conditions = new List<QueryCondition>();
    }

    internal sealed class QueryCondition
    {
        public string Attribute;
        public string Operator;
        public string Value;
    }
}

namespace RepositoryServerStub
{
    /// <summary>What a test reads of a work item of the stand-in: a copy taken under the lock.</summary>
    public sealed class WorkItemSnapshot
    {
        public string ItemId { get; internal set; }
        public int Id { get; internal set; }
        public string StateId { get; internal set; }
        public string TypeId { get; internal set; }
        public string Summary { get; internal set; }
        public string Description { get; internal set; }
        public string State { get; internal set; }
        public string OwnerUserId { get; internal set; }
        public string Tags { get; internal set; }
        public System.Collections.Generic.IList<string> Comments { get; internal set; }

        /// <summary>The links as <c>type end target</c> (the target's item id, or its URI).</summary>
        public System.Collections.Generic.IList<string> Links { get; internal set; }

        /// <summary>The number of saves recorded in the history (the creation is the first).</summary>
        public int HistoryCount { get; internal set; }
    }
}
