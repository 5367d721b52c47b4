using System.Collections.Generic;
using com.ibm.team.foundation.core.preferences;

namespace com.ibm.team.scm.ui.editors.graphicalbaseline
{
    /// <summary>
    /// Keeps the history graph settings in a preferences file of the user, one entry per
    /// repository and component.
    /// </summary>
    internal class HistoryGraphPreferencePersistenceManager : AbstractPersistenceManager
    {
        private const string HISTORY_GRAPH_PREFS = "historygraph.prefs";
        private const string GRAPH = "graph";
        private const string REPOSITORY_ID = "repositoryid";
        private const string COMPONENT_ID = "componentid";
        private const string CONTEXT_IDS = "contextids";
        private const string EXTRA_PARAMS = "extraparams";

        // The separators are those of the graph address itself, so no id or parameter holds them.
        private const char CONTEXT_ID_SEPARATOR = ',';
        private const char EXTRA_PARAM_SEPARATOR = '&';

        private readonly UserPreferences preferences;

        internal HistoryGraphPreferencePersistenceManager()
        {
            preferences = UserPreferences.GetCurrentPreferences(HISTORY_GRAPH_PREFS);
        }

        private static string GetEntryId(string repositoryId, string componentId)
        {
            return repositoryId + "/" + componentId;
        }

        /// <summary>
        /// The stored graph of the component, or null when none is stored.
        /// </summary>
        internal HistoryGraph GetHistoryGraph(string repositoryId, string componentId)
        {
            UserPreference entry = preferences.GetPreferences(GRAPH, GetEntryId(repositoryId, componentId));
            if (entry == null)
            {
                return null;
            }
            HistoryGraph graph = new HistoryGraph();
            graph.RepositoryId = entry.Get(REPOSITORY_ID);
            graph.ComponentId = entry.Get(COMPONENT_ID);
            string contextIds = entry.Get(CONTEXT_IDS);
            if (!string.IsNullOrEmpty(contextIds))
            {
                graph.ContextIds.AddRange(contextIds.Split(CONTEXT_ID_SEPARATOR));
            }
            string extraParams = entry.Get(EXTRA_PARAMS);
            if (!string.IsNullOrEmpty(extraParams))
            {
                graph.ExtraParams = new List<string>(extraParams.Split(EXTRA_PARAM_SEPARATOR));
            }
            return graph;
        }

        /// <summary>
        /// Stores the graph in place of the one stored for its component; Save writes the file.
        /// </summary>
        internal void SaveHistoryGraph(HistoryGraph graph)
        {
            UserPreference entry = new UserPreference(GRAPH, GetEntryId(graph.RepositoryId, graph.ComponentId));
            entry.Put(REPOSITORY_ID, graph.RepositoryId);
            entry.Put(COMPONENT_ID, graph.ComponentId);
            entry.Put(CONTEXT_IDS, string.Join(CONTEXT_ID_SEPARATOR.ToString(), graph.ContextIds));
            if (graph.ExtraParams != null && graph.ExtraParams.Count > 0)
            {
                entry.Put(EXTRA_PARAMS, string.Join(EXTRA_PARAM_SEPARATOR.ToString(), graph.ExtraParams));
            }
            preferences.RemovePreference(GRAPH, entry.Id);
            preferences.AddPreference(entry);
        }

        public override void Save()
        {
            preferences.Save();
        }
    }
}
