// Stand-in for the team repository server, for tests and the example: the JSON of the source-control
// DTOs the client reads, with the DataMember names of the client's classes.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace RepositoryServerStub
{
    /// <summary>
    /// Builds the source-control items and DTOs (namespaces <c>com.ibm.team.scm</c>,
    /// <c>com.ibm.team.scm.rest.dto</c>, <c>com.ibm.team.scm.rich.rest.dto</c>) from the stand-in's
    /// data. A member declared as a handle interface carries its type name. Callers hold the lock.
    /// </summary>
    internal static class ScmDtoJson
    {
        public const string ScmNamespace = "com.ibm.team.scm";
        public const string RestDtoNamespace = "com.ibm.team.scm.rest.dto";
        public const string RichDtoNamespace = "com.ibm.team.scm.rich.rest.dto";

        public const string WorkspaceType = ScmNamespace + ".Workspace";
        public const string WorkspaceHandleType = ScmNamespace + ".WorkspaceHandle";
        public const string ComponentType = ScmNamespace + ".Component";
        public const string ComponentHandleType = ScmNamespace + ".ComponentHandle";
        public const string ChangeSetHandleType = ScmNamespace + ".ChangeSetHandle";
        public const string BaselineHandleType = ScmNamespace + ".BaselineHandle";
        public const string FolderHandleType = ScmNamespace + ".FolderHandle";
        public const string FileItemHandleType = "com.ibm.team.filesystem.FileItemHandle";
        public const string ContributorHandleType = "com.ibm.team.repository.ContributorHandle";
        public const string ProjectAreaHandleType = "com.ibm.team.process.ProjectAreaHandle";
        public const string TeamAreaHandleType = "com.ibm.team.process.TeamAreaHandle";

        /// <summary>A handle: item id (and state id) with the type name of the handle class.</summary>
        public static JObject Handle(string typeName, string itemId, string stateId = null)
        {
            JObject json = new JObject(new JProperty("itemId", itemId));
            if (stateId != null)
                json.Add("stateId", stateId);
            json.Add(Wire.TypeNameKey, typeName);
            return json;
        }

        /// <summary>The handle of an owner: a contributor, a project area or a team area.</summary>
        public static JObject OwnerHandle(string ownerType, string ownerItemId)
        {
            if (ownerItemId == null)
                return null;
            switch (ownerType)
            {
                case ScmData.ProjectAreaOwner:
                    return Handle(ProjectAreaHandleType, ownerItemId);
                case ScmData.TeamAreaOwner:
                    return Handle(TeamAreaHandleType, ownerItemId);
                default:
                    return Handle(ContributorHandleType, ownerItemId);
            }
        }

        /// <summary>A <c>com.ibm.team.scm.Workspace</c> item (a workspace or a stream).</summary>
        public static JObject Workspace(ScmData scm, ScmWorkspaceRecord workspace)
        {
            JArray flows = new JArray();
            foreach (ScmFlow flow in workspace.Flows)
            {
                flows.Add(new JObject(
                    new JProperty("targetWorkspace", Handle(WorkspaceHandleType, flow.TargetId)),
                    new JProperty("flags", (flow.Incoming ? 1 : 0) | (flow.Outgoing ? 2 : 0))));
            }
            ScmFlow currentIn = workspace.Flows.FirstOrDefault(f => f.CurrentIncoming);
            ScmFlow currentOut = workspace.Flows.FirstOrDefault(f => f.CurrentOutgoing);
            ScmFlow defaultIn = workspace.Flows.FirstOrDefault(f => f.DefaultIncoming);
            ScmFlow defaultOut = workspace.Flows.FirstOrDefault(f => f.DefaultOutgoing);
            return new JObject(
                new JProperty("itemId", workspace.ItemId),
                new JProperty("stateId", workspace.StateId),
                new JProperty("modified", Wire.Date(workspace.Modified)),
                new JProperty(Wire.TypeNameKey, WorkspaceType),
                new JProperty("owner", OwnerHandle(workspace.OwnerType, workspace.OwnerItemId)),
                new JProperty("flows", flows),
                new JProperty("name", workspace.Name),
                new JProperty("stream", workspace.IsStream),
                new JProperty("description", workspace.Description),
                new JProperty("currentFlows", new JObject(
                    new JProperty("currentAcceptFlow", currentIn != null ? currentIn.TargetId : null),
                    new JProperty("currentDeliverFlow", currentOut != null ? currentOut.TargetId : null),
                    new JProperty("defaultAcceptFlow", defaultIn != null ? defaultIn.TargetId : null),
                    new JProperty("defaultDeliverFlow", defaultOut != null ? defaultOut.TargetId : null))),
                new JProperty("time", new DateTimeOffset(workspace.Modified).ToUnixTimeMilliseconds()),
                new JProperty("normalizedName", workspace.Name.ToLowerInvariant()),
                new JProperty("properties", new JArray()),
                new JProperty("readPermissionMode", workspace.ReadScope == "private_scope" ? 1 : 0));
        }

        /// <summary>A <c>com.ibm.team.scm.Component</c> item.</summary>
        public static JObject Component(ScmComponentRecord component)
        {
            return new JObject(
                new JProperty("itemId", component.ItemId),
                new JProperty("stateId", component.StateId),
                new JProperty("modified", Wire.Date(component.Modified)),
                new JProperty(Wire.TypeNameKey, ComponentType),
                new JProperty("name", component.Name),
                new JProperty("rootFolder", Handle(FolderHandleType, component.RootFolderId)),
                new JProperty("normalizedName", component.Name.ToLowerInvariant()),
                new JProperty("properties", new JArray()));
        }

        /// <summary>A <c>WorkspaceListItemDTO</c>: the workspace and whether a team area owns it.</summary>
        public static JObject WorkspaceListItem(ScmData scm, ScmWorkspaceRecord workspace)
        {
            return new JObject(
                new JProperty("inTeamArea", workspace.OwnerType == ScmData.TeamAreaOwner),
                new JProperty("workspace", Workspace(scm, workspace)));
        }

        /// <summary>A <c>scm.rest.dto.WorkspaceDTO</c>: the workspace, its components and its flow targets.</summary>
        public static JObject WorkspaceDto(ScmData scm, ScmWorkspaceRecord workspace)
        {
            return new JObject(
                new JProperty("workspace", Workspace(scm, workspace)),
                new JProperty("components", new JArray(workspace.Configurations
                    .Select(c => Component(scm.RequireComponent(c.ComponentId))).Cast<object>().ToArray())),
                new JProperty("flowTargets", new JArray(workspace.Flows
                    .Select(f => scm.WorkspaceById(f.TargetId)).Where(w => w != null)
                    .Select(w => Workspace(scm, w)).Cast<object>().ToArray())));
        }

        /// <summary>A rich <c>ScmHandle</c>: item id, type and namespace.</summary>
        public static JObject ScmHandle(string itemId, string itemType, string itemNamespace)
        {
            if (itemId == null)
                return null;
            return new JObject(
                new JProperty("itemId", itemId),
                new JProperty("itemType", itemType),
                new JProperty("itemNamespace", itemNamespace));
        }

        /// <summary>The rich handle of an owner: a contributor, a project area or a team area.</summary>
        public static JObject OwnerScmHandle(string ownerType, string ownerItemId)
        {
            switch (ownerType)
            {
                case ScmData.ProjectAreaOwner:
                    return ScmHandle(ownerItemId, "ProjectArea", "com.ibm.team.process");
                case ScmData.TeamAreaOwner:
                    return ScmHandle(ownerItemId, "TeamArea", "com.ibm.team.process");
                default:
                    return ScmHandle(ownerItemId, "Contributor", "com.ibm.team.repository");
            }
        }

        /// <summary>A rich <c>ScmComponent2</c>: the component with its owner and read scope.</summary>
        public static JObject ScmComponent2(ScmComponentRecord component)
        {
            // The read scope is always public_scope in this stub, whatever access the component
            // has, while the server reports the scope that is actually set on the component.
            return new JObject(
                new JProperty("itemId", component.ItemId),
                new JProperty("name", component.Name),
                new JProperty("rootFolderId", component.RootFolderId),
                new JProperty("owner", component.OwnerItemId != null ? OwnerScmHandle(component.OwnerType, component.OwnerItemId) : null),
                new JProperty("dateModified", Wire.Date(component.Modified)),
                new JProperty("readScope", "public_scope"));
        }

        /// <summary>A rich <c>ScmContributor</c>.</summary>
        public static JObject ScmContributor(UserRecord user)
        {
            if (user == null)
                return null;
            return new JObject(
                new JProperty("itemId", user.ItemId),
                new JProperty("userId", user.UserId),
                new JProperty("name", user.Name),
                new JProperty("emailAddress", user.EmailAddress),
                new JProperty("dateModified", Wire.Date(user.Modified)));
        }

        /// <summary>A rich <c>ScmWorkspace</c>.</summary>
        public static JObject ScmWorkspace(ScmWorkspaceRecord workspace)
        {
            if (workspace == null)
                return null;
            return new JObject(
                new JProperty("name", workspace.Name),
                new JProperty("owner", OwnerScmHandle(workspace.OwnerType, workspace.OwnerItemId)),
                new JProperty("dateModified", Wire.Date(workspace.Modified)),
                new JProperty("description", workspace.Description),
                new JProperty("itemId", workspace.ItemId),
                new JProperty("stream", workspace.IsStream));
        }

        /// <summary>A rich <c>ScmSnapshot</c>.</summary>
        public static JObject ScmSnapshot(ScmData scm, ScmSnapshotRecord snapshot)
        {
            return new JObject(
                new JProperty("name", snapshot.Name),
                new JProperty("comment", snapshot.Comment),
                new JProperty("creator", ScmContributor(scm.Data.FindUserByItemId(snapshot.CreatorItemId))),
                new JProperty("creationDate", Wire.Date(snapshot.Created)),
                new JProperty("modificationDate", Wire.Date(snapshot.Created)),
                new JProperty("baselineItemIds", new JArray(snapshot.BaselineIds.Cast<object>().ToArray())),
                new JProperty("itemId", snapshot.ItemId),
                new JProperty("owner", ScmWorkspace(scm.WorkspaceById(snapshot.WorkspaceId))));
        }

        /// <summary>A <c>com.ibm.team.scm.BaselineSet</c> item (a snapshot).</summary>
        public static JObject BaselineSet(ScmSnapshotRecord snapshot)
        {
            return new JObject(
                new JProperty("itemId", snapshot.ItemId),
                new JProperty("stateId", snapshot.ItemId),
                new JProperty("modified", Wire.Date(snapshot.Created)),
                new JProperty(Wire.TypeNameKey, ScmNamespace + ".BaselineSet"),
                new JProperty("name", snapshot.Name),
                new JProperty("owner", Handle(WorkspaceHandleType, snapshot.WorkspaceId)),
                new JProperty("comment", snapshot.Comment),
                new JProperty("baselines", new JArray(snapshot.BaselineIds.Select(id => Handle(BaselineHandleType, id)).Cast<object>().ToArray())),
                new JProperty("creator", snapshot.CreatorItemId != null ? Handle(ContributorHandleType, snapshot.CreatorItemId) : null),
                new JProperty("creationDate", Wire.Date(snapshot.Created)),
                new JProperty("normalizedName", snapshot.Name.ToLowerInvariant()));
        }

        /// <summary>Change types of a rich <c>ScmChange</c>: added, modified, deleted.</summary>
        public const int Added = 1;
        public const int Modified = 2;
        public const int Deleted = 16;

        /// <summary>A rich <c>ScmChangeSet</c>: comment, author, component and changes.</summary>
        public static JObject ScmChangeSet(ScmData scm, ScmChangeSetRecord changeSet, bool excludeChanges)
        {
            JObject json = new JObject(
                new JProperty("itemId", changeSet.ItemId),
                new JProperty("comment", changeSet.Comment),
                new JProperty("dateModified", Wire.Date(changeSet.Modified)),
                new JProperty("componentItemId", changeSet.ComponentId),
                new JProperty("authorId", changeSet.AuthorItemId),
                new JProperty("oslcLinks", new JArray(changeSet.ChangeRequests.Select(link => new JObject(
                    new JProperty("targetComment", link.Value),
                    new JProperty("targetUri", link.Key))).Cast<object>().ToArray())));
            if (!excludeChanges)
            {
                json.Add("changes", new JArray(changeSet.Changes.Select(change =>
                {
                    ScmVersionableRecord versionable = scm.RequireVersionable(change.ItemId);
                    bool folder = versionable.Kind == ScmVersionableRecord.Folder;
                    return new JObject(
                        new JProperty("changeType", change.BeforeStateId == null ? Added : change.AfterStateId == null ? Deleted : Modified),
                        new JProperty("beforeStateId", change.BeforeStateId),
                        new JProperty("afterStateId", change.AfterStateId),
                        new JProperty("item", ScmHandle(change.ItemId, folder ? "Folder" : "FileItem", folder ? "com.ibm.team.scm" : "com.ibm.team.filesystem")));
                }).Cast<object>().ToArray()));
            }
            return json;
        }

        /// <summary>A <c>com.ibm.team.repository.Contributor</c> item with its type name.</summary>
        public static JObject Contributor(UserRecord user)
        {
            return DtoJson.Contributor(user);
        }

        public static long Millis(DateTime value)
        {
            return new DateTimeOffset(value.ToUniversalTime()).ToUnixTimeMilliseconds();
        }
    }
}
