// Stand-in for the team repository server, for tests and the example: one project or team area it holds.
using System;
using System.Collections.Generic;

namespace RepositoryServerStub
{
    /// <summary>
    /// A process area of the stand-in: a project area (no parent) or a team area (its parent is a
    /// project area or another team area).
    /// </summary>
    internal sealed class ProcessAreaRecord
    {
        public string ItemId;
        public string StateId;
        public DateTime Modified;
        public bool IsProjectArea;
        public string ParentId;
        public string ProjectAreaId;
        public string Name;
        public string Summary;
        public string Description;
        public bool Archived;

        /// <summary>Item ids of the team areas directly below, in the order they were added.</summary>
        public readonly List<string> ChildIds = new List<string>();

        /// <summary>Direct members, in the order they were added.</summary>
        public readonly List<Membership> Members = new List<Membership>();
    }

    /// <summary>One member of a process area and the role names the member has there.</summary>
    internal sealed class Membership
    {
        public string UserItemId;
        public string[] Roles;
    }
}
