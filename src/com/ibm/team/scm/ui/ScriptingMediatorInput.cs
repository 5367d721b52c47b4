using com.ibm.team.repository.common;

namespace com.ibm.team.scm.ui
{
    /// <summary>
    /// What an embedded web page of the repository is opened for: the repository it comes from,
    /// the workspace and component it shows, and the label of its view. The scripting mediator
    /// and its hooks read it when the page calls back into the client.
    /// </summary>
    public class ScriptingMediatorInput
    {
        /// <summary>
        /// Text naming what the page shows, used as the title of its view.
        /// </summary>
        public string Label { get; set; }

        /// <summary>
        /// The repository the page comes from.
        /// </summary>
        public ITeamRepository Repository { get; set; }

        /// <summary>
        /// The repository workspace or stream the page shows, or null.
        /// </summary>
        public string WorkspaceId { get; set; }

        /// <summary>
        /// The component the page shows, or null.
        /// </summary>
        public string ComponentId { get; set; }
    }
}
