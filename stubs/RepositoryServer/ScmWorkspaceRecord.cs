// Stand-in for the team repository server, for tests and the example: one repository workspace or
// stream it holds.
using System;
using System.Collections.Generic;

namespace RepositoryServerStub
{
    /// <summary>
    /// A repository workspace (owned by a contributor) or a stream (owned by a process area): a
    /// name, flow targets, and for each component a configuration.
    /// </summary>
    internal sealed class ScmWorkspaceRecord
    {
        public string ItemId;
        public string StateId;
        public DateTime Modified;
        public string Name;
        public string Description = string.Empty;
        public bool IsStream;
        public string OwnerItemId;

        /// <summary>"contributor", "projectArea" or "teamArea".</summary>
        public string OwnerType;

        /// <summary>The read scope: "public_scope", "private_scope", "process_area_scope", ...</summary>
        public string ReadScope = "public_scope";

        /// <summary>The item the read scope defers to (a process area), or null.</summary>
        public string ReadScopeDefersTo;

        public string ExclusiveFileLockPatterns;

        public readonly List<ScmFlow> Flows = new List<ScmFlow>();
        public readonly List<ScmConfiguration> Configurations = new List<ScmConfiguration>();

        /// <summary>The change sets suspended from the workspace (item ids), to be resumed or dropped.</summary>
        public readonly List<string> Suspended = new List<string>();
    }

    /// <summary>A flow target of a workspace or stream.</summary>
    internal sealed class ScmFlow
    {
        public string TargetId;
        public bool Incoming = true;
        public bool Outgoing = true;
        public bool DefaultIncoming;
        public bool DefaultOutgoing;
        public bool CurrentIncoming;
        public bool CurrentOutgoing;
    }
}
