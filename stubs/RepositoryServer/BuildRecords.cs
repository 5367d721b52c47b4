// Stand-in for the team repository server, for tests and the example: build definitions, engines,
// folders, build results with their contributions (logs, downloads), and stored content.
using System;
using System.Collections.Generic;

namespace RepositoryServerStub
{
    internal sealed class BuildDefinitionRecord
    {
        public string ItemId;
        public string StateId;
        public string Id;
        public string Description = string.Empty;
        public string ProcessAreaId;
        public string FolderItemId;
        public readonly List<KeyValuePair<string, string>> Properties = new List<KeyValuePair<string, string>>();
    }

    internal sealed class BuildEngineRecord
    {
        public string ItemId;
        public string StateId;
        public string Id;
        public string ProcessAreaId;
        public bool Active;
        public readonly List<string> DefinitionItemIds = new List<string>();
    }

    internal sealed class BuildFolderRecord
    {
        public string ItemId;
        public string StateId;
        public string Name;
        public string ProcessAreaId;
        public string ParentItemId;
    }

    /// <summary>
    /// A build result, or a request not started yet (state NOT_STARTED, no label): who asked, with
    /// which properties, and what the build contributed.
    /// </summary>
    internal sealed class BuildResultRecord
    {
        public string ItemId;
        public string StateId;
        public string RequestItemId;
        public string DefinitionItemId;
        public string EngineItemId;
        public string RequestorItemId;
        public string Label = string.Empty;
        public string State;
        public string Status = "OK";
        public bool Personal;
        public DateTime Requested;
        public DateTime? Started;
        public long TimeTakenMilliseconds;
        public string Tags = string.Empty;
        public string ContributionsItemId;
        public readonly List<KeyValuePair<string, string>> Properties = new List<KeyValuePair<string, string>>();
        public readonly List<BuildContributionRecord> Contributions = new List<BuildContributionRecord>();
    }

    /// <summary>A contribution of a build result: its type, label and (for a log or download) its content.</summary>
    internal sealed class BuildContributionRecord
    {
        public string TypeId;
        public string Label;
        public string ContentId;
        public long ContentLength;
        public string FileName;
    }

    /// <summary>What a test reads of a build result of the stand-in.</summary>
    public sealed class BuildResultSnapshot
    {
        public string ItemId { get; internal set; }
        public string Label { get; internal set; }
        public string State { get; internal set; }
        public string Status { get; internal set; }
        public bool Personal { get; internal set; }
        public string RequestorUserId { get; internal set; }
        public IDictionary<string, string> Properties { get; internal set; }
    }
}
