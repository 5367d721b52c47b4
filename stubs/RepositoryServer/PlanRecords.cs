// Stand-in for the team repository server, for tests and the example: development lines with their
// iterations, and plans with the work items planned in them.
using System.Collections.Generic;

namespace RepositoryServerStub
{
    internal sealed class DevelopmentLineRecord
    {
        public string ItemId;
        public string StateId;
        public string Id;
        public string Label;
        public string ProjectAreaId;
        public bool Archived;
        public string CurrentIterationItemId;
        public readonly List<IterationRecord> Iterations = new List<IterationRecord>();
    }

    internal sealed class IterationRecord
    {
        public string ItemId;
        public string StateId;
        public string Id;
        public string Label;
        public bool Archived;
        public readonly List<IterationRecord> Children = new List<IterationRecord>();
    }

    /// <summary>A plan of an iteration, owned by a project or team area, with its planned work items.</summary>
    internal sealed class PlanRecord
    {
        public string ItemId;
        public string Label;
        public string PlanType;
        public string OwnerAreaId;
        public string IterationItemId;
        public readonly List<string> WorkItemItemIds = new List<string>();
    }
}
