// Stand-in for the local source-control daemon: the comparisons the change set explorer shows (two
// workspaces, streams, baselines or snapshots, as the change sets one has and the other lacks).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace FilesystemDaemonStub
{
    internal static partial class FilesystemServices
    {
        /// <summary>The comparisons set up and not yet let go, by input id.</summary>
        private static readonly Dictionary<string, ComparisonInput> Comparisons = new Dictionary<string, ComparisonInput>(StringComparer.Ordinal);

        /// <summary>A comparison: the two contexts' change sets per component, and their repository URLs.</summary>
        private sealed class ComparisonInput
        {
            public Dictionary<string, List<string>> First;
            public Dictionary<string, List<string>> Second;
            public string FirstRepository;
            public string SecondRepository;
        }

        private static void RegisterChangeExplorer(DaemonHost host, DaemonState state)
        {
            // String postCompareCE(ParmsCompareCE { context1, context2 { repositoryUrl, itemId, type },
            // component, includedComponents[] }): sets up the comparison of the two contexts (of
            // one component, or of those included); answers its input id.
            host.Post(Service, "compareCE", call => Locked(state, () =>
            {
                JObject parms = call.Parameters("includedComponents");
                List<string> included = FormTree.Strings(parms["includedComponents"]);
                if (parms["component"] != null)
                    included.Add((string)parms["component"]);
                Dictionary<string, List<string>> first = ContextHistories(state, (JObject)parms["context1"], included);
                Dictionary<string, List<string>> second = ContextHistories(state, (JObject)parms["context2"], included);
                string id = Guid.NewGuid().ToString("N");
                Comparisons[id] = new ComparisonInput
                {
                    First = first,
                    Second = second,
                    FirstRepository = (string)parms.SelectToken("context1.repositoryUrl"),
                    SecondRepository = (string)parms.SelectToken("context2.repositoryUrl"),
                };
                return Reply.Primitive("string", id);
            }));

            // CESyncDTO getComponentsCE(ParmsGetComponentsCE { inputId, incoming }): the components
            // the second context adds, removes, or has other change sets of (incoming: the change
            // sets it has that the first lacks; else the other way round).
            host.Get(Service, "componentsCE", call => Locked(state, () =>
            {
                JObject parms = call.Parameters();
                bool incoming = FormTree.Bool(parms["incoming"], true);
                ComparisonInput comparison = Comparison((string)parms["inputId"]);
                Dictionary<string, List<string>> from = incoming ? comparison.First : comparison.Second;
                Dictionary<string, List<string>> to = incoming ? comparison.Second : comparison.First;
                return Reply.Object(Dtos.SyncNamespace + ".CESyncDTO", new JObject(
                    new JProperty("addedComponents", new JArray(to.Keys.Where(c => !from.ContainsKey(c)).Cast<object>().ToArray())),
                    new JProperty("removedComponents", new JArray(from.Keys.Where(c => !to.ContainsKey(c)).Cast<object>().ToArray())),
                    new JProperty("changedComponents", new JArray(to.Keys.Where(c => from.ContainsKey(c) && to[c].Except(from[c]).Any()).Cast<object>().ToArray()))));
            }));

            // CEComponentSyncDTO getChangedComponentCE(ParmsGetChangedComponentCE { inputId, incoming,
            // componentItemId }): the change sets of the component one context has and the other
            // lacks, and its baselines (left out when none) whose change sets the one context all
            // has and the other not.
            host.Get(Service, "changedComponentCE", call => Locked(state, () =>
            {
                JObject parms = call.Parameters();
                bool incoming = FormTree.Bool(parms["incoming"], true);
                ComparisonInput comparison = Comparison((string)parms["inputId"]);
                string componentId = (string)parms["componentItemId"];
                List<string> from, to;
                (incoming ? comparison.First : comparison.Second).TryGetValue(componentId, out from);
                (incoming ? comparison.Second : comparison.First).TryGetValue(componentId, out to);
                JObject answer = (JObject)state.Repository(incoming ? comparison.SecondRepository : comparison.FirstRepository).Operation("baselines", new JObject(new JProperty("componentId", componentId)));
                Func<List<string>, JObject, bool> holds = (history, baseline) => history != null && baseline["history"].All(t => history.Contains((string)t));
                JArray baselines = new JArray(Dtos.Objects(answer["baselines"]).Where(b => holds(to, b) && !holds(from, b)).Select(b => b["itemId"]).Cast<object>().ToArray());
                JObject result = new JObject(new JProperty("changeSets", new JArray((to ?? new List<string>()).Except(from ?? new List<string>()).Cast<object>().ToArray())));
                if (baselines.Count > 0)
                    result.Add("baselines", baselines);
                return Reply.Object(Dtos.SyncNamespace + ".CEComponentSyncDTO", result);
            }));

            // void postDeallocateCE(ParmsDeallocateCE { inputID }): lets the comparison go.
            host.Post(Service, "deallocateCE", call => Locked(state, () =>
            {
                Comparisons.Remove(call.Get("inputID") ?? string.Empty);
                return Reply.Void();
            }));
        }

        private static ComparisonInput Comparison(string id)
        {
            ComparisonInput comparison;
            if (id == null || !Comparisons.TryGetValue(id, out comparison))
                throw DaemonFault.ItemNotFound("ChangeExplorerInput", id);
            return comparison;
        }

        /// <summary>
        /// The change sets of each component of a context: a workspace or stream, a baseline, or a
        /// snapshot ("baselineset"); only the included components when some are named.
        /// </summary>
        private static Dictionary<string, List<string>> ContextHistories(DaemonState state, JObject context, List<string> included)
        {
            if (context == null)
                throw DaemonFault.BadParameter("A comparison needs two contexts.");
            RepositoryConnection repository = state.Repository((string)context["repositoryUrl"]);
            string itemId = (string)context["itemId"];
            IEnumerable<JObject> configurations;
            switch ((string)context["type"])
            {
                case "baseline":
                    configurations = Dtos.Objects(((JObject)repository.Operation("baselines", new JObject(new JProperty("ids", new JArray(itemId)))))["baselines"]);
                    break;
                case "baselineset":
                    configurations = Dtos.Objects(((JObject)repository.Operation("snapshot", new JObject(new JProperty("snapshotId", itemId))))["baselines"]);
                    break;
                default:
                    configurations = Dtos.Objects(((JObject)repository.Operation("workspace", new JObject(new JProperty("workspaceId", itemId))))["components"]);
                    break;
            }
            return configurations.Where(c => included.Count == 0 || included.Contains((string)c["componentId"]))
                .ToDictionary(c => (string)c["componentId"], c => c["history"].Select(t => (string)t).ToList(), StringComparer.Ordinal);
        }
    }
}
