/*
 * Keeps one component's history graph settings between loads: its context ids and any extra
 * fragment parameters. GetHistoryGraph reads the saved settings once per manager. FormURL merges
 * them with the input into the graph page URL. UpdateHistoryGraph parses a URL fragment back into
 * settings, and PersistHistoryGraph writes them out. All four share the single graph field, so
 * UpdateHistoryGraph creates it when nothing was saved.
 */
using com.ibm.team.scm.ui.graphicalbaseline;
using System.Collections.Generic;
using System.Text;

namespace com.ibm.team.scm.ui.editors.graphicalbaseline
{
    /// <summary>
    /// Keeps the history graph settings of a component and turns them into graph URLs.
    /// </summary>
    internal class HistoryGraphManager
    {
        /// <summary>
        /// Separate from graph being null, because null is a valid lookup result; the flag stops
        /// the lookup from repeating.
        /// </summary>
        private bool graphFetched;
        private HistoryGraph graph;
        private HistoryGraphPreferencePersistenceManager prefsManager;
        private GraphicalBaselineInput data;

        internal HistoryGraphManager(GraphicalBaselineInput _data)
        {
            this.data = _data;
        }

        internal HistoryGraph GetHistoryGraph()
        {
            if (!graphFetched)
            {
                if (prefsManager == null)
                {
                    prefsManager = new HistoryGraphPreferencePersistenceManager();
                }
                graph = prefsManager.GetHistoryGraph(data.Repository.RepositoryId, data.ComponentId);
                graphFetched = true;
            }
            return graph;
        }

        internal string FormURL(GraphicalBaselineInput input, bool debug)
        {
            if (!string.IsNullOrEmpty(input.Url))
            {
                // An explicit input URL wins, and saved settings are not consulted.
                return input.Url;
            }

            GetHistoryGraph();
            if (graph == null)
            {
                // With no saved settings, the default URL is built from the input alone.
                return GraphicalBaselineUtil.GetURL(input, debug);
            }

            // Example: component "c1", saved contexts [a, b] and input contexts [b, c] give
            // "…ShowGraphicalBaselines#componentId=c1&contextId=a,b,c". Saved ids come first, and
            // input ids are added only if not already present. Input ids are merged only when at
            // least one id is saved.
            StringBuilder url = new StringBuilder(input.Repository.ConnectionInfo.RepositoryURI);
            url.Append("ShowGraphicalBaselines");
            url.Append("#componentId=");
            url.Append(input.ComponentId);
            if (graph.ContextIds.Count > 0)
            {
                url.Append("&contextId=");
                List<string> contextIds = new List<string>(graph.ContextIds);
                foreach (string contextId in input.ContextIds)
                {
                    if (!graph.ContextIds.Contains(contextId))
                    {
                        contextIds.Add(contextId);
                    }
                }
                url.Append(string.Join(",", contextIds));
            }

            if (graph.ExtraParams != null && graph.ExtraParams.Count > 0)
            {
                // Extra parameters are appended exactly as they were parsed, joined with "&".
                url.Append("&");
                url.Append(string.Join("&", graph.ExtraParams));
            }
            return url.ToString();
        }

        internal bool UpdateHistoryGraph(string url, bool forceUpdate)
        {
            // A URL equal to the input's own URL counts as unchanged unless the caller forces it.
            if (!forceUpdate && url.Equals(data.Url))
            {
                return false;
            }

            // Parsing expects the layout FormURL writes. For example,
            // "#componentId=c1&contextId=a,b&x=1" gives ContextIds [a, b] and ExtraParams ["x=1"].
            string[] urlParts = url.Split('#');
            if (urlParts.Length < 2)
            {
                return false;
            }
            string fragment = urlParts[1];
            string[] parameters = fragment.Split('&');
            if (parameters.Length < 2)
            {
                return false;
            }

            if (graph == null)
            {
                graph = new HistoryGraph();
            }
            graph.RepositoryId = data.Repository.RepositoryId;
            graph.ComponentId = data.ComponentId;

            // The second parameter's value is read as the comma-separated context list, whatever
            // its name.
            string[] contextParameter = parameters[1].Split('=');
            string[] contextIds = contextParameter[1].Split(',');
            graph.ContextIds = new List<string>();
            graph.ContextIds.AddRange(contextIds);

            if (parameters.Length > 2)
            {
                graph.ExtraParams = new List<string>();
                for (int i = 2; i < parameters.Length; i++)
                {
                    graph.ExtraParams.Add(parameters[i]);
                }
            }
            else if (graph.ExtraParams != null)
            {
                // Clearing the list when the new URL has no extras stops parameters the user
                // removed from being saved again.
                graph.ExtraParams.Clear();
            }
            return true;
        }

        internal void PersistHistoryGraph()
        {
            if (prefsManager == null)
            {
                prefsManager = new HistoryGraphPreferencePersistenceManager();
            }
            prefsManager.SaveHistoryGraph(graph);
            // SaveHistoryGraph stores the graph, and Save then writes the stored preferences out.
            prefsManager.Save();
        }

        internal void UpdateData(GraphicalBaselineInput _data)
        {
            // Only the input is replaced. The graph and the fetched flag are kept, so saved
            // settings are not read again for the new input.
            this.data = _data;
        }
    }
}
