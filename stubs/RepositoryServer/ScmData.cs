// Stand-in for the team repository server, for tests and the example: the source-control data it holds
// and changes (components, workspaces and streams, change sets, files and folders with their content,
// baselines, snapshots, locks).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace RepositoryServerStub
{
    /// <summary>
    /// The source-control data of the stand-in. Tests seed it through the public members (a
    /// component, a stream with files, a workspace that flows to it) and read the result back; the
    /// service handlers change it the way the client's calls ask. Every member takes the lock of
    /// the repository data.
    /// </summary>
    public sealed class ScmData
    {
        public const string ContributorOwner = "contributor";
        public const string ProjectAreaOwner = "projectArea";
        public const string TeamAreaOwner = "teamArea";

        internal readonly RepositoryData Data;
        internal readonly List<ScmComponentRecord> Components = new List<ScmComponentRecord>();
        internal readonly List<ScmWorkspaceRecord> Workspaces = new List<ScmWorkspaceRecord>();
        internal readonly Dictionary<string, ScmVersionableRecord> Versionables = new Dictionary<string, ScmVersionableRecord>(StringComparer.Ordinal);
        internal readonly Dictionary<string, ScmChangeSetRecord> ChangeSets = new Dictionary<string, ScmChangeSetRecord>(StringComparer.Ordinal);
        internal readonly List<ScmBaselineRecord> Baselines = new List<ScmBaselineRecord>();
        internal readonly List<ScmSnapshotRecord> Snapshots = new List<ScmSnapshotRecord>();
        internal readonly List<ScmLockRecord> Locks = new List<ScmLockRecord>();

        internal ScmData(RepositoryData data, WorkItemServices workItems)
        {
            Data = data;
            WorkItems = workItems;
        }

        /// <summary>The work items change sets are linked to.</summary>
        internal WorkItemServices WorkItems { get; private set; }

        internal object Sync
        {
            get { return Data.Sync; }
        }

        #region Seeding and reading back (tests)

        /// <summary>Adds a component with an empty root folder; returns its item id.</summary>
        public string AddComponent(string name, string ownerUserId = null)
        {
            lock (Sync)
            {
                string owner = ownerUserId != null ? Data.RequireUser(ownerUserId).ItemId : null;
                return NewComponent(name, owner, owner != null ? ContributorOwner : null).ItemId;
            }
        }

        /// <summary>Adds a stream owned by a project or team area, holding these components (empty); returns its item id.</summary>
        public string AddStream(string processAreaId, string name, params string[] componentIds)
        {
            lock (Sync)
            {
                ProcessAreaRecord area = Data.RequireArea(processAreaId);
                ScmWorkspaceRecord stream = NewWorkspace(name, null, true, area.ItemId, area.IsProjectArea ? ProjectAreaOwner : TeamAreaOwner);
                foreach (string componentId in componentIds)
                    stream.Configurations.Add(NewConfiguration(RequireComponent(componentId)));
                return stream.ItemId;
            }
        }

        /// <summary>
        /// Adds a repository workspace of the user that flows to (and is seeded from) the given
        /// workspace or stream, with the given components (all of the target's when none are
        /// named); returns its item id.
        /// </summary>
        public string AddWorkspace(string ownerUserId, string name, string flowTargetId, params string[] componentIds)
        {
            lock (Sync)
            {
                UserRecord owner = Data.RequireUser(ownerUserId);
                ScmWorkspaceRecord workspace = NewWorkspace(name, null, false, owner.ItemId, ContributorOwner);
                workspace.ReadScope = "private_scope";
                if (flowTargetId != null)
                {
                    ScmWorkspaceRecord target = RequireWorkspace(flowTargetId);
                    workspace.Flows.Add(new ScmFlow
                    {
                        TargetId = target.ItemId,
                        DefaultIncoming = true,
                        DefaultOutgoing = true,
                        CurrentIncoming = true,
                        CurrentOutgoing = true,
                    });
                    IEnumerable<string> ids = componentIds.Length > 0 ? componentIds : target.Configurations.Select(c => c.ComponentId).ToArray();
                    foreach (string componentId in ids)
                    {
                        ScmConfiguration seed = target.Configurations.FirstOrDefault(c => c.ComponentId == componentId);
                        workspace.Configurations.Add(seed != null ? seed.CopyAs(componentId) : NewConfiguration(RequireComponent(componentId)));
                    }
                }
                else
                {
                    foreach (string componentId in componentIds)
                        workspace.Configurations.Add(NewConfiguration(RequireComponent(componentId)));
                }
                return workspace.ItemId;
            }
        }

        /// <summary>
        /// Checks in files into a workspace or stream as one completed change set of the user: each
        /// path (folders separated by '/') is added with its folders, or gets the new content when
        /// it is there already; a null content deletes the file. Returns the change set's item id.
        /// </summary>
        public string CommitFiles(string workspaceId, string componentId, string authorUserId, string comment, IDictionary<string, string> files)
        {
            lock (Sync)
            {
                ScmWorkspaceRecord workspace = RequireWorkspace(workspaceId);
                ScmConfiguration configuration = RequireConfiguration(workspace, componentId);
                UserRecord author = Data.RequireUser(authorUserId);
                ScmChangeSetRecord changeSet = NewChangeSet(configuration.ComponentId, author.ItemId, comment);
                configuration.History.Add(changeSet.ItemId);
                foreach (KeyValuePair<string, string> file in files)
                {
                    string[] segments = file.Key.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                    string parentId = RequireComponent(componentId).RootFolderId;
                    for (int i = 0; i < segments.Length - 1; i++)
                    {
                        string folderId = ChildId(configuration, parentId, segments[i]);
                        if (folderId == null)
                        {
                            folderId = NewVersionable(componentId, ScmVersionableRecord.Folder).ItemId;
                            ChangeState(configuration, changeSet, folderId, segments[i], parentId, null);
                        }
                        parentId = folderId;
                    }
                    string name = segments[segments.Length - 1];
                    string fileId = ChildId(configuration, parentId, name);
                    byte[] content = file.Value != null ? Encoding.UTF8.GetBytes(file.Value) : null;
                    if (fileId == null && content != null)
                    {
                        fileId = NewVersionable(componentId, ScmVersionableRecord.File).ItemId;
                        ChangeState(configuration, changeSet, fileId, name, parentId, content);
                    }
                    else if (fileId != null && content != null)
                        ChangeState(configuration, changeSet, fileId, name, parentId, content);
                    else if (fileId != null)
                        RemoveState(configuration, changeSet, fileId);
                }
                changeSet.Active = false;
                Touch(workspace);
                return changeSet.ItemId;
            }
        }

        /// <summary>The content of a file of a component in a workspace or stream, or null when there is no such file.</summary>
        public string FileContent(string workspaceId, string componentId, string path)
        {
            lock (Sync)
            {
                ScmConfiguration configuration = RequireConfiguration(RequireWorkspace(workspaceId), componentId);
                string itemId = ItemAtPath(configuration, path);
                if (itemId == null)
                    return null;
                ScmVersionableState state = StateOf(itemId, configuration.States[itemId]);
                return state.Content != null ? Encoding.UTF8.GetString(state.Content) : null;
            }
        }

        /// <summary>The item ids of the change sets a component has in a workspace or stream, oldest first.</summary>
        public IList<string> ChangeSetHistory(string workspaceId, string componentId)
        {
            lock (Sync)
            {
                return RequireConfiguration(RequireWorkspace(workspaceId), componentId).History.ToList();
            }
        }

        /// <summary>The comment of a change set.</summary>
        public string ChangeSetComment(string changeSetId)
        {
            lock (Sync)
            {
                return RequireChangeSet(changeSetId).Comment;
            }
        }

        /// <summary>The item id of the workspace or stream with this name, or null.</summary>
        public string FindWorkspace(string name)
        {
            lock (Sync)
            {
                ScmWorkspaceRecord workspace = Workspaces.FirstOrDefault(w => w.Name == name);
                return workspace != null ? workspace.ItemId : null;
            }
        }

        /// <summary>Makes a baseline of a component in a workspace or stream; returns its item id.</summary>
        public string CreateBaseline(string workspaceId, string componentId, string name, string creatorUserId)
        {
            lock (Sync)
            {
                return NewBaseline(RequireWorkspace(workspaceId), componentId, name, null, Data.RequireUser(creatorUserId).ItemId).ItemId;
            }
        }

        /// <summary>Makes a snapshot of a workspace or stream (a baseline of each component); returns its item id.</summary>
        public string CreateSnapshot(string workspaceId, string name, string creatorUserId)
        {
            lock (Sync)
            {
                return NewSnapshot(RequireWorkspace(workspaceId), name, null, Data.RequireUser(creatorUserId).ItemId).ItemId;
            }
        }

        /// <summary>Locks a file of a component in a stream for the user.</summary>
        public void LockFile(string streamId, string componentId, string path, string userId)
        {
            lock (Sync)
            {
                ScmWorkspaceRecord stream = RequireWorkspace(streamId);
                string itemId = ItemAtPath(RequireConfiguration(stream, componentId), path);
                if (itemId == null)
                    throw new ArgumentException("No file " + path + ".", "path");
                Locks.Add(new ScmLockRecord
                {
                    StreamId = stream.ItemId,
                    ComponentId = componentId,
                    VersionableId = itemId,
                    OwnerItemId = Data.RequireUser(userId).ItemId,
                    Date = DateTime.UtcNow,
                });
            }
        }

        /// <summary>Links a change set to a work item (its item id).</summary>
        public void LinkWorkItem(string changeSetId, string workItemItemId)
        {
            lock (Sync)
            {
                Link(RequireChangeSet(changeSetId), workItemItemId, true);
            }
        }

        /// <summary>Links a change set to a change request (OSLC) at this address, with this comment.</summary>
        public void LinkChangeRequest(string changeSetId, string changeRequestUri, string comment)
        {
            lock (Sync)
            {
                RequireChangeSet(changeSetId).ChangeRequests.Add(new KeyValuePair<string, string>(changeRequestUri, comment));
            }
        }

        /// <summary>The addresses of the change requests a change set is linked to.</summary>
        public IList<string> ChangeRequestsOf(string changeSetId)
        {
            lock (Sync)
            {
                return RequireChangeSet(changeSetId).ChangeRequests.Select(link => link.Key).ToList();
            }
        }

        /// <summary>The item ids of the work items a change set is linked to.</summary>
        public IList<string> WorkItemsOf(string changeSetId)
        {
            lock (Sync)
            {
                return RequireChangeSet(changeSetId).WorkItemIds.ToList();
            }
        }

        /// <summary>Links a change set to a work item of the repository, or takes the link away.</summary>
        internal void Link(ScmChangeSetRecord changeSet, string workItemItemId, bool add)
        {
            if (add && WorkItems.Get(workItemItemId) == null)
                throw ServiceFault.ItemNotFound("WorkItem", workItemItemId);
            changeSet.WorkItemIds.Remove(workItemItemId);
            if (add)
                changeSet.WorkItemIds.Add(workItemItemId);
            changeSet.Modified = DateTime.UtcNow;
        }

        #endregion

        #region Lookups

        internal ScmComponentRecord FindComponent(string itemId)
        {
            return Components.FirstOrDefault(c => c.ItemId == itemId);
        }

        internal ScmComponentRecord RequireComponent(string itemId)
        {
            ScmComponentRecord component = FindComponent(itemId);
            if (component == null)
                throw ServiceFault.ItemNotFound("Component", itemId);
            return component;
        }

        internal ScmWorkspaceRecord WorkspaceById(string itemId)
        {
            return Workspaces.FirstOrDefault(w => w.ItemId == itemId);
        }

        internal ScmWorkspaceRecord RequireWorkspace(string itemId)
        {
            ScmWorkspaceRecord workspace = Workspaces.FirstOrDefault(w => w.ItemId == itemId);
            if (workspace == null)
                throw ServiceFault.ItemNotFound("Workspace", itemId);
            return workspace;
        }

        internal ScmConfiguration RequireConfiguration(ScmWorkspaceRecord workspace, string componentId)
        {
            ScmConfiguration configuration = workspace.Configurations.FirstOrDefault(c => c.ComponentId == componentId);
            if (configuration == null)
                throw new ServiceFault(404, ServiceFault.ItemNotFoundClass,
                    "The component " + componentId + " is not in " + workspace.Name + ".");
            return configuration;
        }

        internal ScmChangeSetRecord RequireChangeSet(string itemId)
        {
            ScmChangeSetRecord changeSet;
            if (itemId == null || !ChangeSets.TryGetValue(itemId, out changeSet))
                throw ServiceFault.ItemNotFound("ChangeSet", itemId);
            return changeSet;
        }

        internal ScmVersionableState StateOf(string itemId, string stateId)
        {
            ScmVersionableRecord versionable;
            ScmVersionableState state;
            if (itemId == null || stateId == null || !Versionables.TryGetValue(itemId, out versionable) || !versionable.States.TryGetValue(stateId, out state))
                throw ServiceFault.ItemNotFound("VersionableState", itemId + "/" + stateId);
            return state;
        }

        internal ScmVersionableRecord RequireVersionable(string itemId)
        {
            ScmVersionableRecord versionable;
            if (itemId == null || !Versionables.TryGetValue(itemId, out versionable))
                throw ServiceFault.ItemNotFound("Versionable", itemId);
            return versionable;
        }

        /// <summary>The flow target a workspace delivers to and accepts from (the current one), or null.</summary>
        internal ScmWorkspaceRecord CurrentTarget(ScmWorkspaceRecord workspace, bool incoming)
        {
            ScmFlow flow = workspace.Flows.FirstOrDefault(f => incoming ? f.CurrentIncoming : f.CurrentOutgoing)
                ?? workspace.Flows.FirstOrDefault(f => incoming ? f.DefaultIncoming : f.DefaultOutgoing)
                ?? workspace.Flows.FirstOrDefault();
            return flow != null ? WorkspaceById(flow.TargetId) : null;
        }

        /// <summary>The versionable with this name directly below the folder, or null.</summary>
        internal string ChildId(ScmConfiguration configuration, string parentId, string name)
        {
            foreach (KeyValuePair<string, string> entry in configuration.States)
            {
                ScmVersionableState state = StateOf(entry.Key, entry.Value);
                if (state.ParentId == parentId && string.Equals(state.Name, name, StringComparison.Ordinal))
                    return entry.Key;
            }
            return null;
        }

        /// <summary>The versionable at a path below the component root ('/' separated), or null.</summary>
        internal string ItemAtPath(ScmConfiguration configuration, string path)
        {
            string current = RequireComponent(configuration.ComponentId).RootFolderId;
            foreach (string segment in (path ?? string.Empty).Split(new[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries))
            {
                current = ChildId(configuration, current, segment);
                if (current == null)
                    return null;
            }
            return current;
        }

        /// <summary>The path of a versionable below the component root in a configuration ("" for the root), or null.</summary>
        internal string PathOf(ScmConfiguration configuration, string itemId)
        {
            List<string> names = new List<string>();
            string rootId = RequireComponent(configuration.ComponentId).RootFolderId;
            string current = itemId;
            for (int depth = 0; current != null && current != rootId && depth < 1000; depth++)
            {
                string stateId;
                if (!configuration.States.TryGetValue(current, out stateId))
                    return null;
                ScmVersionableState state = StateOf(current, stateId);
                names.Insert(0, state.Name);
                current = state.ParentId;
            }
            return current == rootId ? string.Join("/", names) : null;
        }

        /// <summary>The path a state would have in a configuration: its parent's path there, and its own name.</summary>
        internal string PathOfState(ScmConfiguration configuration, ScmVersionableState state)
        {
            string parentPath = state.ParentId != null ? PathOf(configuration, state.ParentId) : null;
            if (parentPath == null)
                return state.Name;
            return parentPath.Length == 0 ? state.Name : parentPath + "/" + state.Name;
        }

        #endregion

        #region Changes

        internal ScmComponentRecord NewComponent(string name, string ownerItemId, string ownerType)
        {
            if (string.IsNullOrEmpty(name))
                throw ServiceFault.BadParameter("A component needs a name.");
            ScmComponentRecord component = new ScmComponentRecord
            {
                ItemId = RepositoryData.NewId(),
                StateId = RepositoryData.NewId(),
                Modified = DateTime.UtcNow,
                Name = name,
                OwnerItemId = ownerItemId,
                OwnerType = ownerType,
            };
            ScmVersionableRecord root = NewVersionable(component.ItemId, ScmVersionableRecord.Folder);
            ScmVersionableState rootState = new ScmVersionableState
            {
                ItemId = root.ItemId,
                StateId = RepositoryData.NewId(),
                Name = string.Empty,
                Modified = DateTime.UtcNow,
            };
            root.States.Add(rootState.StateId, rootState);
            component.RootFolderId = root.ItemId;
            Components.Add(component);
            return component;
        }

        /// <summary>A configuration of a new component: just its root folder, at the component's initial baseline.</summary>
        internal ScmConfiguration NewConfiguration(ScmComponentRecord component)
        {
            ScmConfiguration configuration = new ScmConfiguration { ComponentId = component.ItemId };
            ScmVersionableRecord root = RequireVersionable(component.RootFolderId);
            configuration.States.Add(root.ItemId, root.States.Keys.First());
            ScmBaselineRecord initial = Baselines.FirstOrDefault(b => b.ComponentId == component.ItemId && b.Number == 1);
            if (initial == null)
            {
                initial = new ScmBaselineRecord
                {
                    ItemId = RepositoryData.NewId(),
                    Number = component.NextBaselineNumber++,
                    Name = "Initial Baseline",
                    ComponentId = component.ItemId,
                    CreatorItemId = component.OwnerType == ContributorOwner ? component.OwnerItemId : null,
                    Created = component.Modified,
                    Configuration = configuration.CopyAs(component.ItemId),
                };
                initial.Configuration.BaselineId = initial.ItemId;
                Baselines.Add(initial);
            }
            configuration.BaselineId = initial.ItemId;
            return configuration;
        }

        internal ScmWorkspaceRecord NewWorkspace(string name, string description, bool isStream, string ownerItemId, string ownerType)
        {
            if (string.IsNullOrEmpty(name))
                throw ServiceFault.BadParameter("A workspace or stream needs a name.");
            ScmWorkspaceRecord workspace = new ScmWorkspaceRecord
            {
                ItemId = RepositoryData.NewId(),
                StateId = RepositoryData.NewId(),
                Modified = DateTime.UtcNow,
                Name = name,
                Description = description ?? string.Empty,
                IsStream = isStream,
                OwnerItemId = ownerItemId,
                OwnerType = ownerType,
            };
            if (isStream && ownerItemId != null)
            {
                workspace.ReadScope = "process_area_scope";
                workspace.ReadScopeDefersTo = ownerItemId;
            }
            Workspaces.Add(workspace);
            return workspace;
        }

        internal ScmVersionableRecord NewVersionable(string componentId, string kind)
        {
            ScmVersionableRecord versionable = new ScmVersionableRecord { ItemId = RepositoryData.NewId(), ComponentId = componentId, Kind = kind };
            Versionables.Add(versionable.ItemId, versionable);
            return versionable;
        }

        internal ScmChangeSetRecord NewChangeSet(string componentId, string authorItemId, string comment)
        {
            ScmChangeSetRecord changeSet = new ScmChangeSetRecord
            {
                ItemId = RepositoryData.NewId(),
                StateId = RepositoryData.NewId(),
                ComponentId = componentId,
                AuthorItemId = authorItemId,
                Comment = comment ?? string.Empty,
                Created = DateTime.UtcNow,
                Modified = DateTime.UtcNow,
                Active = true,
            };
            ChangeSets.Add(changeSet.ItemId, changeSet);
            return changeSet;
        }

        /// <summary>
        /// Gives a versionable a new state (name, parent, content) in the configuration and records
        /// the change in the change set; returns the new state.
        /// </summary>
        internal ScmVersionableState ChangeState(ScmConfiguration configuration, ScmChangeSetRecord changeSet, string itemId, string name, string parentId, byte[] content)
        {
            ScmVersionableRecord versionable = RequireVersionable(itemId);
            string before;
            configuration.States.TryGetValue(itemId, out before);
            ScmVersionableState state = new ScmVersionableState
            {
                ItemId = itemId,
                StateId = RepositoryData.NewId(),
                Name = name,
                ParentId = parentId,
                Content = versionable.Kind == ScmVersionableRecord.File ? (content ?? new byte[0]) : null,
                Modified = DateTime.UtcNow,
                PredecessorId = before,
            };
            if (state.Content != null)
                state.ContentHash = Hash(state.Content);
            versionable.States.Add(state.StateId, state);
            configuration.States[itemId] = state.StateId;
            Record(changeSet, itemId, versionable.Kind, before, state.StateId);
            return state;
        }

        /// <summary>Takes a versionable out of the configuration and records the deletion in the change set.</summary>
        internal void RemoveState(ScmConfiguration configuration, ScmChangeSetRecord changeSet, string itemId)
        {
            string before;
            if (!configuration.States.TryGetValue(itemId, out before))
                return;
            // The folder's content goes with it.
            foreach (string child in configuration.States.Where(s => StateOf(s.Key, s.Value).ParentId == itemId).Select(s => s.Key).ToList())
                RemoveState(configuration, changeSet, child);
            configuration.States.Remove(itemId);
            Record(changeSet, itemId, RequireVersionable(itemId).Kind, before, null);
        }

        /// <summary>Adds a change to a change set, or extends the change the versionable has there already.</summary>
        internal static void Record(ScmChangeSetRecord changeSet, string itemId, string kind, string before, string after)
        {
            ScmChange change = changeSet.Changes.FirstOrDefault(c => c.ItemId == itemId);
            if (change == null)
            {
                changeSet.Changes.Add(new ScmChange { ItemId = itemId, Kind = kind, BeforeStateId = before, AfterStateId = after });
            }
            else
            {
                change.AfterStateId = after;
                if (change.BeforeStateId == change.AfterStateId && change.MergeStateIds.Count == 0)
                    changeSet.Changes.Remove(change);
            }
            changeSet.Modified = DateTime.UtcNow;
            changeSet.StateId = RepositoryData.NewId();
        }

        /// <summary>
        /// Applies a change set to a configuration (an accept): each change whose before state (or
        /// a state it merged) is the one the configuration has moves it to the after state; a
        /// change the configuration has already is skipped; any other leaves a conflict. Returns
        /// the conflicts it left.
        /// </summary>
        internal List<ScmConflict> Apply(ScmConfiguration configuration, ScmChangeSetRecord changeSet)
        {
            List<ScmConflict> conflicts = new List<ScmConflict>();
            if (configuration.History.Contains(changeSet.ItemId))
                return conflicts;
            foreach (ScmChange change in changeSet.Changes)
            {
                string current;
                configuration.States.TryGetValue(change.ItemId, out current);
                if (current == change.BeforeStateId || (current != null && change.MergeStateIds.Contains(current)))
                    SetState(configuration, change.ItemId, change.AfterStateId);
                else if (current != change.AfterStateId)
                {
                    ScmConflict conflict = new ScmConflict
                    {
                        ItemId = change.ItemId,
                        Kind = change.Kind,
                        ChangeSetId = changeSet.ItemId,
                        AncestorStateId = change.BeforeStateId,
                        ProposedStateId = change.AfterStateId,
                    };
                    configuration.Conflicts[change.ItemId] = conflict;
                    conflicts.Add(conflict);
                }
            }
            configuration.History.Add(changeSet.ItemId);
            return conflicts;
        }

        /// <summary>
        /// The versionables whose changes in the change set the configuration can't take as they
        /// are: it has another state than the change's before state, its after state or a state
        /// the change merged.
        /// </summary>
        internal List<string> Collisions(ScmConfiguration configuration, ScmChangeSetRecord changeSet)
        {
            List<string> collisions = new List<string>();
            foreach (ScmChange change in changeSet.Changes)
            {
                string current;
                configuration.States.TryGetValue(change.ItemId, out current);
                if (current != change.BeforeStateId && current != change.AfterStateId && !(current != null && change.MergeStateIds.Contains(current)))
                    collisions.Add(change.ItemId);
            }
            return collisions;
        }

        internal static void SetState(ScmConfiguration configuration, string itemId, string stateId)
        {
            if (stateId == null)
                configuration.States.Remove(itemId);
            else
                configuration.States[itemId] = stateId;
        }

        internal ScmBaselineRecord NewBaseline(ScmWorkspaceRecord workspace, string componentId, string name, string comment, string creatorItemId)
        {
            ScmConfiguration configuration = RequireConfiguration(workspace, componentId);
            ScmComponentRecord component = RequireComponent(componentId);
            ScmBaselineRecord baseline = new ScmBaselineRecord
            {
                ItemId = RepositoryData.NewId(),
                Number = component.NextBaselineNumber++,
                Name = string.IsNullOrEmpty(name) ? component.Name + " baseline" : name,
                Comment = comment ?? string.Empty,
                ComponentId = componentId,
                CreatorItemId = creatorItemId,
                Created = DateTime.UtcNow,
                Configuration = configuration.CopyAs(componentId),
            };
            configuration.BaselineId = baseline.ItemId;
            baseline.Configuration.BaselineId = baseline.ItemId;
            Baselines.Add(baseline);
            return baseline;
        }

        internal ScmSnapshotRecord NewSnapshot(ScmWorkspaceRecord workspace, string name, string comment, string creatorItemId, ICollection<string> excludedComponentIds = null)
        {
            if (string.IsNullOrEmpty(name))
                throw ServiceFault.BadParameter("A snapshot needs a name.");
            ScmSnapshotRecord snapshot = new ScmSnapshotRecord
            {
                ItemId = RepositoryData.NewId(),
                Name = name,
                Comment = comment ?? string.Empty,
                WorkspaceId = workspace.ItemId,
                CreatorItemId = creatorItemId,
                Created = DateTime.UtcNow,
            };
            foreach (ScmConfiguration configuration in workspace.Configurations.Where(c => excludedComponentIds == null || !excludedComponentIds.Contains(c.ComponentId)))
            {
                ScmBaselineRecord current = Baselines.FirstOrDefault(b => b.ItemId == configuration.BaselineId);
                bool unchanged = current != null && current.Configuration.History.SequenceEqual(configuration.History);
                snapshot.BaselineIds.Add(unchanged ? current.ItemId : NewBaseline(workspace, configuration.ComponentId, name, comment, creatorItemId).ItemId);
            }
            Snapshots.Add(snapshot);
            return snapshot;
        }

        internal static void Touch(ScmWorkspaceRecord workspace)
        {
            workspace.StateId = RepositoryData.NewId();
            workspace.Modified = DateTime.UtcNow;
        }

        internal static string Hash(byte[] content)
        {
            using (SHA1 sha = SHA1.Create())
                return BitConverter.ToString(sha.ComputeHash(content)).Replace("-", string.Empty);
        }

        #endregion
    }
}
