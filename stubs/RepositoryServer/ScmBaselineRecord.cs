// Stand-in for the team repository server, for tests and the example: one baseline or snapshot it holds.
using System;
using System.Collections.Generic;

namespace RepositoryServerStub
{
    /// <summary>A baseline: a component's configuration kept under a name and a number.</summary>
    internal sealed class ScmBaselineRecord
    {
        public string ItemId;
        public int Number;
        public string Name;
        public string Comment = string.Empty;
        public string ComponentId;
        public string CreatorItemId;
        public DateTime Created;
        public ScmConfiguration Configuration;
    }

    /// <summary>A snapshot: the baselines of every component of a workspace or stream at one time.</summary>
    internal sealed class ScmSnapshotRecord
    {
        public string ItemId;
        public string Name;
        public string Comment = string.Empty;
        public string WorkspaceId;
        public string CreatorItemId;
        public DateTime Created;
        public readonly List<string> BaselineIds = new List<string>();
    }

    /// <summary>A lock a contributor holds on a versionable of a component in a stream.</summary>
    internal sealed class ScmLockRecord
    {
        public string StreamId;
        public string ComponentId;
        public string VersionableId;
        public string OwnerItemId;
        public DateTime Date;
    }
}
