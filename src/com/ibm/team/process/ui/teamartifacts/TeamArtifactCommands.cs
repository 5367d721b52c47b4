/*
 * Holds the routed UI commands that the team artifacts tree view and its context menus use, each
 * built once when the type is first used and then shared by every view. Each command pairs a
 * display label taken from TeamArtifactsResources with a name string and this class as owner type.
 * Behavior is attached elsewhere through CommandBinding objects, as
 * SubscribeToTeamAreaCommandHandler does for SubscribeToTeamEvent. Several commands share a label,
 * so only the field and its binding tell them apart, never the menu text.
 */
using System.Windows.Input;
using com.ibm.team.process.ui.teamartifacts.resources;

namespace com.ibm.team.process.ui.teamartifacts
{
    /// <summary>
    /// Command constants for the team artifacts tree view and its context menu items
    /// </summary>
    public class TeamArtifactCommands
    {
        /// <summary>
        /// Every member is static, so callers reach the commands without creating an instance.
        /// </summary>
        public TeamArtifactCommands()
        {
        }

        /// <summary>
        /// The middle argument is the name the RoutedUICommand reports, and it need not match the
        /// field name, as here.
        /// </summary>
        public static RoutedUICommand AcceptTeamInvite = new RoutedUICommand(TeamArtifactsResources.ACCEPT_TEAM_INVITATION,
                                    "AcceptTeamInvite",
                                    typeof(TeamArtifactCommands));

        /// <summary>
        /// Shares the Open_Menu label with OpenUserEditorInWebUI, so both menus read the same while
        /// each keeps its own binding.
        /// </summary>
        public static RoutedUICommand OpenTeamAreaInWebUI = new RoutedUICommand(TeamArtifactsResources.Open_Menu,
                                    "OpenTeamArea",
                                    typeof(TeamArtifactCommands));

        public static RoutedUICommand OpenUserEditorInWebUI = new RoutedUICommand(TeamArtifactsResources.Open_Menu,
                                    "OpenUserEditor",
                                    typeof(TeamArtifactCommands));

        /// <summary>
        /// Opens the logged-in user's own editor and, unlike OpenUserEditorInWebUI, has a label of
        /// its own.
        /// </summary>
        public static RoutedUICommand OpenMyUserEditorInWebUI = new RoutedUICommand(TeamArtifactsResources.OpenMyUserEditor_Menu,
                                    "OpenMyUserEditor",
                                    typeof(TeamArtifactCommands));

        /// <summary>
        /// RefreshTeamAreas, RefreshTeamArea and ProjectAreaRefresh all use REFRESH_MENU, and each
        /// gets its handler through a separate binding.
        /// </summary>
        public static RoutedUICommand RefreshTeamAreas = new RoutedUICommand(TeamArtifactsResources.REFRESH_MENU,
                                    "RefreshTeamAreas",
                                    typeof(TeamArtifactCommands));

        public static RoutedUICommand RefreshTeamArea = new RoutedUICommand(TeamArtifactsResources.REFRESH_MENU,
                                    "RefreshTeamArea",
                                    typeof(TeamArtifactCommands));

        public static RoutedUICommand OpenWebUIForProject = new RoutedUICommand(TeamArtifactsResources.OpenWebUIForProject_Menu,
                                      "OpenWebUIForProject",
                                      typeof(TeamArtifactCommands));

        public static RoutedUICommand OpenFeedCommand = new RoutedUICommand(TeamArtifactsResources.OPEN_FEEDS_MENU,
                                      "OpenFeed",
                                      typeof(TeamArtifactCommands));

        /// <summary>
        /// Its name string is "JazzRepoConn", which differs from the field name.
        /// </summary>
        public static RoutedUICommand NewRepository = new RoutedUICommand(TeamArtifactsResources.JAZZ_REPOSIORY_CONNECTION_MENU,
                                      "JazzRepoConn",
                                      typeof(TeamArtifactCommands));
    
        /// <summary>
        /// The repository log on and log off commands reuse the LOGON_MENU and LOGOFF_MENU labels
        /// that the project area commands below also use.
        /// </summary>
        public static RoutedUICommand RepositoryLogOn = new RoutedUICommand(TeamArtifactsResources.LOGON_MENU,
                                      "RepoLogOn",
                                      typeof(TeamArtifactCommands));

        public static RoutedUICommand RepositoryLogOff = new RoutedUICommand(TeamArtifactsResources.LOGOFF_MENU,
                                      "RepoLogOff",
                                      typeof(TeamArtifactCommands));

        public static RoutedUICommand RepositoryDelete = new RoutedUICommand(TeamArtifactsResources.DELETE_MENU,
                                      "RepoDelete",
                                      typeof(TeamArtifactCommands));

        public static RoutedUICommand ConnectToPAs = new RoutedUICommand(TeamArtifactsResources.CONNECT_TO_PROJECT_AREAS_MENU,
                                      "ConnectToPAs",
                                      typeof(TeamArtifactCommands));

        /// <summary>
        /// Takes its label from the PROPERTIES resource rather than from a _MENU entry.
        /// </summary>
        public static RoutedUICommand RepositoryProperties = new RoutedUICommand(TeamArtifactsResources.PROPERTIES,
                                      "RepoLogProperties",
                                      typeof(TeamArtifactCommands));

        /// <summary>
        /// This is the project area counterpart of RepositoryLogOn, told apart from it only by
        /// field and name.
        /// </summary>
        public static RoutedUICommand ProjectAreaLogOn = new RoutedUICommand(TeamArtifactsResources.LOGON_MENU,
                                      "PALogOn",
                                      typeof(TeamArtifactCommands));

        public static RoutedUICommand ProjectAreaLogOff = new RoutedUICommand(TeamArtifactsResources.LOGOFF_MENU,
                                      "PALogOff",
                                      typeof(TeamArtifactCommands));

        public static RoutedUICommand ProjectAreaRefresh = new RoutedUICommand(TeamArtifactsResources.REFRESH_MENU,
                                      "PARefresh",
                                      typeof(TeamArtifactCommands));

        public static RoutedUICommand ProjectAreaDisconnect = new RoutedUICommand(TeamArtifactsResources.DISCONNECT_MENU,
                                      "PADisconnect",
                                      typeof(TeamArtifactCommands));

        /// <summary>
        /// SubscribeToTeamAreaCommandHandler binds this command and enables it only when the
        /// command parameter is a TeamAreaWrapper.
        /// </summary>
        public static RoutedUICommand SubscribeToTeamEvent = new RoutedUICommand(
                                      TeamArtifactsResources.SUBSCRIBE_TO_TEAM_EVENTS_MENU,
                                      "TeamAreaFeed",
                                      typeof(TeamArtifactCommands));

        /// <summary>
        /// This is the contributor counterpart of SubscribeToTeamEvent, with its own resource label
        /// and the name "ContributorFeed".
        /// </summary>
        public static RoutedUICommand SubscribeToContributorEvent = new RoutedUICommand(
                                      TeamArtifactsResources.SUBSCRIBE_TO_CONTRIBUTOR_EVENTS_MENU,
                                      "ContributorFeed",
                                      typeof(TeamArtifactCommands));

    }
}
