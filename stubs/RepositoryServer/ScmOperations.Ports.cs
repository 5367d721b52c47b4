// Stand-in for the team repository server, for tests and the example: ports, the change sets of
// elsewhere brought into a workspace's component change by change (the accept queue and the port in
// progress).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace RepositoryServerStub
{
    internal static partial class ScmOperations
    {
        private static void RegisterPorts(ServiceRegistry registry, ScmData scm)
        {
            // {workspaceId, componentId, changeSetIds[]}: queues the change sets the component lacks.
            AddPort(registry, scm, "queuePorts", (s, w, c, r) =>
            {
                foreach (string id in Strings(r["changeSetIds"]))
                {
                    if (s.RequireChangeSet(id).ComponentId != c.ComponentId)
                        throw ServiceFault.BadParameter("The change set " + id + " is not of the component.");
                    if (!c.History.Contains(id) && !c.AcceptQueue.Contains(id))
                        c.AcceptQueue.Add(id);
                }
            });
            AddPort(registry, scm, "ports", (s, w, c, r) => { });
            AddPort(registry, scm, "startPort", StartPort);
            AddPort(registry, scm, "updatePort", UpdatePort);
            // {.., force}: completes the port in progress; with unresolved changes only when forced
            // (they stay out).
            AddPort(registry, scm, "completePort", (s, w, c, r) =>
            {
                ScmPort port = RequirePort(c);
                if (port.Changes.Any(p => !p.Resolved) && !((bool?)r["force"] ?? false))
                    return;
                s.RequireChangeSet(port.TargetChangeSetId).Active = false;
                c.AcceptQueue.Remove(port.SourceChangeSetId);
                c.CurrentPort = null;
            });
            // {.., action: "discard_current" | "make_pending"}: undoes what the port changed; the
            // source leaves the queue, or stays first in it.
            AddPort(registry, scm, "abortPort", (s, w, c, r) =>
            {
                ScmPort port = RequirePort(c);
                ScmChangeSetRecord target = s.RequireChangeSet(port.TargetChangeSetId);
                foreach (ScmChange change in target.Changes)
                    ScmData.SetState(c, change.ItemId, change.BeforeStateId);
                c.History.Remove(target.ItemId);
                if ((string)r["action"] != "make_pending")
                    c.AcceptQueue.Remove(port.SourceChangeSetId);
                c.CurrentPort = null;
            });
            AddPort(registry, scm, "removePorts", (s, w, c, r) =>
            {
                foreach (string id in Strings(r["ids"]))
                {
                    if (c.CurrentPort != null && c.CurrentPort.SourceChangeSetId == id)
                        throw new ServiceFault(409, ServiceFault.TeamRepositoryClass, "The change set " + id + " is being ported; complete or abandon the port first.");
                    c.AcceptQueue.Remove(id);
                }
            });
            // {.., ids[], afterId}: moves the queued change sets after another (to the front without one).
            AddPort(registry, scm, "reorderPorts", (s, w, c, r) =>
            {
                List<string> ids = Strings(r["ids"]).Where(c.AcceptQueue.Contains).ToList();
                string afterId = (string)r["afterId"];
                if (afterId != null && (!c.AcceptQueue.Contains(afterId) || ids.Contains(afterId)))
                    throw ServiceFault.BadParameter("The change set " + afterId + " is not another one of the queue.");
                c.AcceptQueue.RemoveAll(ids.Contains);
                c.AcceptQueue.InsertRange(afterId != null ? c.AcceptQueue.IndexOf(afterId) + 1 : 0, ids);
            });
        }

        private delegate void PortOperation(ScmData scm, ScmWorkspaceRecord workspace, ScmConfiguration configuration, JObject request);

        /// <summary>
        /// Registers an operation on the ports of {workspaceId, componentId}; each answers the
        /// queue and the port in progress afterwards.
        /// </summary>
        private static void AddPort(ServiceRegistry registry, ScmData scm, string name, PortOperation operation)
        {
            Add(registry, scm, name, (s, r, u) =>
            {
                ScmWorkspaceRecord workspace = s.RequireWorkspace(Require(r, "workspaceId"));
                ScmConfiguration configuration = s.RequireConfiguration(workspace, Require(r, "componentId"));
                operation(s, workspace, configuration, r);
                if (name != "ports")
                    ScmData.Touch(workspace);
                return Ports(s, workspace, configuration);
            });
        }

        private static ScmPort RequirePort(ScmConfiguration configuration)
        {
            if (configuration.CurrentPort == null)
                throw new ServiceFault(409, ServiceFault.TeamRepositoryClass, "No port is in progress.");
            return configuration.CurrentPort;
        }

        /// <summary>
        /// Starts porting the first queued change set: a new active change set takes its changes;
        /// each change whose versionable has the state it starts from goes in at once (resolved),
        /// the others wait to be resolved.
        /// </summary>
        private static void StartPort(ScmData scm, ScmWorkspaceRecord workspace, ScmConfiguration configuration, JObject request)
        {
            if (configuration.CurrentPort != null)
                throw new ServiceFault(409, ServiceFault.TeamRepositoryClass, "A port is in progress already.");
            if (configuration.AcceptQueue.Count == 0)
                throw new ServiceFault(409, ServiceFault.TeamRepositoryClass, "No change sets are waiting to be ported.");
            ScmChangeSetRecord source = scm.RequireChangeSet(configuration.AcceptQueue[0]);
            ScmChangeSetRecord target = scm.NewChangeSet(configuration.ComponentId, source.AuthorItemId, source.Comment);
            configuration.History.Add(target.ItemId);
            ScmPort port = new ScmPort { SourceChangeSetId = source.ItemId, TargetChangeSetId = target.ItemId };
            foreach (ScmChange change in source.Changes)
            {
                ScmPortChange portChange = new ScmPortChange { ItemId = change.ItemId, Kind = change.Kind, BeforeStateId = change.BeforeStateId, AfterStateId = change.AfterStateId };
                string current;
                configuration.States.TryGetValue(change.ItemId, out current);
                if (current == change.BeforeStateId)
                    TakeProposed(configuration, target, portChange);
                port.Changes.Add(portChange);
            }
            configuration.CurrentPort = port;
        }

        /// <summary>
        /// {.., itemIds[], action}: "resolve_with_proposed" takes the source's state,
        /// "autoresolve" does so where the versionable still has the state the change starts from,
        /// "mark_as_resolved" keeps the workspace's state, "mark_as_unresolved" reopens a change,
        /// "undo" takes back what the port changed.
        /// </summary>
        private static void UpdatePort(ScmData scm, ScmWorkspaceRecord workspace, ScmConfiguration configuration, JObject request)
        {
            ScmPort port = RequirePort(configuration);
            ScmChangeSetRecord target = scm.RequireChangeSet(port.TargetChangeSetId);
            string action = (string)request["action"];
            foreach (string itemId in Strings(request["itemIds"]))
            {
                ScmPortChange change = port.Changes.FirstOrDefault(c => c.ItemId == itemId);
                if (change == null)
                    throw ServiceFault.BadParameter("The port has no change of " + itemId + ".");
                string current;
                configuration.States.TryGetValue(itemId, out current);
                switch (action)
                {
                    case "resolve_with_proposed":
                        TakeProposed(configuration, target, change);
                        break;
                    case "autoresolve":
                        if (current == change.BeforeStateId)
                            TakeProposed(configuration, target, change);
                        break;
                    case "mark_as_resolved":
                        change.Resolved = true;
                        break;
                    case "mark_as_unresolved":
                        change.Resolved = false;
                        break;
                    case "undo":
                        ScmChange made = target.Changes.FirstOrDefault(c => c.ItemId == itemId);
                        if (made != null)
                        {
                            ScmData.SetState(configuration, itemId, made.BeforeStateId);
                            target.Changes.Remove(made);
                        }
                        change.Resolved = false;
                        break;
                    default:
                        throw ServiceFault.BadParameter("Unknown port action '" + action + "'.");
                }
            }
        }

        /// <summary>Gives the versionable the state the source's change ends in, recorded in the target change set.</summary>
        private static void TakeProposed(ScmConfiguration configuration, ScmChangeSetRecord target, ScmPortChange change)
        {
            string current;
            configuration.States.TryGetValue(change.ItemId, out current);
            ScmData.SetState(configuration, change.ItemId, change.AfterStateId);
            ScmData.Record(target, change.ItemId, change.Kind, current, change.AfterStateId);
            change.Resolved = true;
        }

        /// <summary>{queue:[{changeSetId, comment}], current:{sourceId, sourceComment, targetId, changes:[..]}|null}</summary>
        private static JObject Ports(ScmData scm, ScmWorkspaceRecord workspace, ScmConfiguration configuration)
        {
            JObject current = null;
            ScmPort port = configuration.CurrentPort;
            if (port != null)
            {
                current = new JObject(
                    new JProperty("sourceId", port.SourceChangeSetId),
                    new JProperty("sourceComment", scm.RequireChangeSet(port.SourceChangeSetId).Comment),
                    new JProperty("targetId", port.TargetChangeSetId),
                    new JProperty("changes", new JArray(port.Changes.Select(c =>
                    {
                        ScmVersionableState named = scm.StateOf(c.ItemId, c.AfterStateId ?? c.BeforeStateId);
                        string state;
                        configuration.States.TryGetValue(c.ItemId, out state);
                        string parentPath = named.ParentId != null ? scm.PathOf(configuration, named.ParentId) : null;
                        return new JObject(
                            new JProperty("itemId", c.ItemId),
                            new JProperty("kind", c.Kind),
                            new JProperty("before", c.BeforeStateId),
                            new JProperty("after", c.AfterStateId),
                            new JProperty("current", state),
                            new JProperty("resolved", c.Resolved),
                            new JProperty("name", named.Name),
                            new JProperty("parentPath", parentPath));
                    }).Cast<object>().ToArray())));
            }
            return new JObject(
                new JProperty("queue", new JArray(configuration.AcceptQueue.Select(id => new JObject(
                    new JProperty("changeSetId", id),
                    new JProperty("comment", scm.RequireChangeSet(id).Comment))).Cast<object>().ToArray())),
                new JProperty("current", current));
        }
    }
}
