using System.Collections.Generic;

namespace com.ibm.team.scm.ui.editors.graphicalbaseline
{
    /// <summary>
    /// The settings of a component's history graph the user last looked at: the workspaces and
    /// streams shown and the other page parameters, kept per repository and component.
    /// </summary>
    internal class HistoryGraph
    {
        internal HistoryGraph()
        {
            ContextIds = new List<string>();
        }

        internal string RepositoryId { get; set; }

        internal string ComponentId { get; set; }

        /// <summary>
        /// Ids of the workspaces and streams shown in the graph.
        /// </summary>
        internal List<string> ContextIds { get; set; }

        /// <summary>
        /// The other parameters of the graph address, as "name=value", or null.
        /// </summary>
        internal List<string> ExtraParams { get; set; }
    }
}
