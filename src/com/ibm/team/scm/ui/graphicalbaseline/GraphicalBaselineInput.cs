using System.Collections.Generic;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;

namespace com.ibm.team.scm.ui.graphicalbaseline
{
    /// <summary>
    /// Input of the graphical baseline (history graph) view of a component: either the component
    /// with the workspaces and streams to show it in, or the web address of a graph.
    /// </summary>
    public class GraphicalBaselineInput : ScriptingMediatorInput
    {
        private readonly List<string> contextIds = new List<string>();

        /// <summary>
        /// The graph of a component in the given workspaces and streams.
        /// </summary>
        public GraphicalBaselineInput(string componentId, List<string> contextIds, string componentName, ITeamRepository repository)
        {
            ComponentId = componentId;
            ComponentName = componentName;
            Label = componentName;
            Repository = repository;
            if (contextIds != null)
            {
                this.contextIds.AddRange(contextIds);
            }
        }

        /// <summary>
        /// The graph at a web address. The component and the workspaces and streams are read from
        /// the address, and the repository is the connection the address belongs to, if any.
        /// </summary>
        public GraphicalBaselineInput(string componentName, string url)
        {
            Url = url;
            ComponentName = componentName;
            Label = componentName;
            ComponentId = GraphicalBaselineUtil.GetComponentId(url);
            this.contextIds.AddRange(GraphicalBaselineUtil.GetContextIds(url));
            ITeamRepository repository;
            if (TeamPlatform.GetTeamRepositoryClient().DoesArtifactBelongToaManagedRepository(url, out repository))
            {
                Repository = repository;
            }
        }

        public string ComponentName { get; private set; }

        /// <summary>
        /// Ids of the workspaces and streams the component is shown in.
        /// </summary>
        public List<string> ContextIds
        {
            get { return contextIds; }
        }

        /// <summary>
        /// The web address the input was opened with, or null for a component input.
        /// </summary>
        public string Url { get; private set; }

        /// <summary>
        /// Two inputs are equal when they show the same component of the same repository at the
        /// same address.
        /// </summary>
        public override bool Equals(object obj)
        {
            GraphicalBaselineInput other = obj as GraphicalBaselineInput;
            if (other == null)
            {
                return false;
            }
            return string.Equals(ComponentId, other.ComponentId)
                && string.Equals(Url, other.Url)
                && object.Equals(Repository, other.Repository);
        }

        public override int GetHashCode()
        {
            return ComponentId == null ? 0 : ComponentId.GetHashCode();
        }
    }
}
