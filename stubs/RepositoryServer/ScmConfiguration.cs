// Stand-in for the team repository server, for tests and the example: what one component holds in one
// workspace or stream.
using System;
using System.Collections.Generic;

namespace RepositoryServerStub
{
    /// <summary>
    /// The configuration of a component in a workspace or stream: the change sets it holds, in the
    /// order they came in, the state each versionable has there, and the conflicts an accept left
    /// to resolve.
    /// </summary>
    internal sealed class ScmConfiguration
    {
        public string ComponentId;

        public readonly List<string> History = new List<string>();

        /// <summary>Versionable item id to state id; a versionable not in it is not in the configuration.</summary>
        public readonly Dictionary<string, string> States = new Dictionary<string, string>(StringComparer.Ordinal);

        /// <summary>Versionable item id to its unresolved conflict.</summary>
        public readonly Dictionary<string, ScmConflict> Conflicts = new Dictionary<string, ScmConflict>(StringComparer.Ordinal);

        /// <summary>The baseline the configuration was last set to or made into (null: none).</summary>
        public string BaselineId;

        /// <summary>The active change set check-ins go to when none is named (null: the last active one).</summary>
        public string CurrentChangeSetId;

        /// <summary>The change sets waiting to be ported into the configuration, in the order they go.</summary>
        public readonly List<string> AcceptQueue = new List<string>();

        /// <summary>The port in progress (null: none).</summary>
        public ScmPort CurrentPort;

        public ScmConfiguration CopyAs(string componentId)
        {
            ScmConfiguration copy = new ScmConfiguration { ComponentId = componentId, BaselineId = BaselineId };
            copy.History.AddRange(History);
            foreach (KeyValuePair<string, string> state in States)
                copy.States.Add(state.Key, state.Value);
            return copy;
        }
    }

    /// <summary>
    /// A conflict an accept left: the incoming change proposed a state while the workspace had
    /// changed the versionable itself.
    /// </summary>
    internal sealed class ScmConflict
    {
        public string ItemId;
        public string Kind;
        public string ChangeSetId;
        public string AncestorStateId;
        public string ProposedStateId;
    }

    /// <summary>
    /// A port in progress: the changes of a change set of elsewhere brought into the configuration
    /// one by one, into a target change set.
    /// </summary>
    internal sealed class ScmPort
    {
        public string SourceChangeSetId;
        public string TargetChangeSetId;
        public readonly List<ScmPortChange> Changes = new List<ScmPortChange>();
    }

    /// <summary>One change of a port: the source's change of a versionable, and whether it is resolved.</summary>
    internal sealed class ScmPortChange
    {
        public string ItemId;
        public string Kind;
        public string BeforeStateId;
        public string AfterStateId;
        public bool Resolved;
    }
}
