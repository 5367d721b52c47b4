/*
 * Defines three routed UI commands for the sandbox history view, built once in the static
 * constructor and exposed through read-only static properties. The handler factories bind to these
 * same instances, so a property returns one shared object for the life of the process.
 */
using System.Windows.Input;

namespace com.ibm.team.filesystem.ui.sandboxexplorer.commands
{
    public class SandboxHistoryCommands
    {
        private static RoutedUICommand exploreCurrentSandbox;
        private static RoutedUICommand openSolutionOrProjectInSandbox;
        private static RoutedUICommand createLoadRule;
        
        /// <summary>
        /// Runs before the first property access, so none of the getters returns null.
        /// </summary>
        static SandboxHistoryCommands()
        {
            exploreCurrentSandbox = new System.Windows.Input.RoutedUICommand(sandboxexplorer.SandboxExplorerConstants.EXPLORE_CURRENT_SANDBOX_ACTION,
                "ExploreCurrentSandbox", typeof(SandboxHistoryCommands));

            // The text comes from SandboxHistoryCommonConstants, while the other two commands take
            // theirs from SandboxExplorerConstants.
            openSolutionOrProjectInSandbox = new System.Windows.Input.RoutedUICommand(sandboxexplorer.SandboxHistoryCommonConstants.OPEN_PROJECT_SOLUTION_ACTION,
                "OpenProjectSolution", typeof(SandboxHistoryCommands));

            createLoadRule = new System.Windows.Input.RoutedUICommand(sandboxexplorer.SandboxExplorerConstants.CREATE_LOAD_RULE_ACTION,
                sandboxexplorer.SandboxExplorerConstants.CREATE_LOAD_RULE_ACTION_NAME, typeof(SandboxHistoryCommands));
        }

        public static RoutedUICommand ExploreCurrentSandbox
        {
            get { return exploreCurrentSandbox; }
        }

        public static RoutedUICommand OpenSolutionOrProjectInSandbox
        {
            get { return openSolutionOrProjectInSandbox; }
        }

        public static RoutedUICommand CreateLoadRule
        {
            get { return createLoadRule; }
        }
    }
}
