/*
 * Defines the shared set of WPF routed UI commands for the build views. Each command is created
 * once in the static constructor and exposed through a static property, so menus, buttons and
 * command bindings elsewhere can refer to the same instances. A RoutedUICommand carries no
 * behaviour of its own: when a CommandBinding's Executed and CanExecute handlers are looked up
 * along the element tree, the command is matched by object identity. Each command pairs a display
 * text with a name, taken mostly from BuildUIConstants and partly from BuildUIResourceUtil.
 */
using System.Windows.Input;
using com.ibm.team.build.util;

namespace com.ibm.team.build.commands
{

    /// <summary>
    /// Holds only static members and no instance state. The type serves as a container for the
    /// commands and as their owner type.
    /// </summary>
    public class BuildUICommands
    {

        /*
         * Copying to clippoard commands.
         */
        public static RoutedUICommand CopyBuildResult { get; set; }

        /*
         * Copying to clippoard commands.
         */
        public static RoutedUICommand CopyBuildResultUrl { get; set; }

        /// <summary>
        /// Runs once, before any static property of this class is first read, so every property
        /// below is non-null by the time a caller reads it. Each constructor call passes the
        /// display text first, then the command name, then this class as the owner type.
        /// </summary>
        static BuildUICommands()
        {
            // Three refresh commands are built with identical text and name: this one,
            // RefreshBuildDefinition and RefreshBuildDefinitionChildFolder. They remain separate
            // objects, so a binding registered for one of them does not handle the others.
            RefreshBuildsFolder = new RoutedUICommand(
                   BuildUIConstants.REFRESH_BUILDS_ACTION,
                   "RefreshBuilds",
                   typeof(BuildUICommands));

            RefreshBuildDefinitionFolder = new RoutedUICommand(
                   BuildUIConstants.REFRESH_BUILD_DEF_ACTION,
                   "RefreshBuildDefinitions",
                   typeof(BuildUICommands));

            RefreshBuildEngineFolder = new RoutedUICommand(
                BuildUIConstants.REFRESH_BUILD_ENG_ACTION,
                "RefreshBuildEngines",
                typeof(BuildUICommands));

            // ShowBuildResults and ShowBuildResultsForEngine share a doc comment but are separate
            // commands with different text and names, so each needs its own binding.
            ShowBuildResults = new RoutedUICommand(
                BuildUIConstants.SHOW_BUILD_RESULTS_ACTION,
                "ShowBuildResults",
                typeof(BuildUICommands));

            ShowBuildResultsForEngine = new RoutedUICommand(
                BuildUIConstants.SHOW_BUILD_RESULTS_ENGINE_ACTION,
                "ShowBuildResultsForEngine",
                typeof(BuildUICommands));

            OpenLatestBuildDetails = new RoutedUICommand(
                BuildUIConstants.OPEN_LATEST_BUILD_ACTION,
                "OpenLatestBuildDetails",
                typeof(BuildUICommands));

            ShowBuildActivity = new RoutedUICommand(BuildUIConstants.SHOW_BUILD_ACTIVITY_ACTION, "ShowBuildActivity", typeof(BuildUICommands));

            // The three open commands all carry the name "Open" but differ in text and instance.
            // Handlers must bind the specific property rather than rely on the shared name.
            OpenBuildResult = new RoutedUICommand(BuildUIConstants.OPEN_BUILD_RESULT_ACTION, "Open", typeof(BuildUICommands));
            OpenBuildDefinition = new RoutedUICommand(BuildUIConstants.OPEN_BUILD_DEFINITION_ACTION, "Open", typeof(BuildUICommands));
            OpenBuildEngine = new RoutedUICommand(BuildUIConstants.OPEN_BUILD_ENGINE_ACTION, "Open", typeof(BuildUICommands));
            OpenBuildResultInBrowser = new RoutedUICommand(BuildUIConstants.OPEN_BUILDRESULT_IN_BROWSER, BuildUIConstants.OPEN_BUILDRESULT_IN_BROWSER_NAME, typeof(BuildUICommands));

            SearchForTaggedBuilds = new RoutedUICommand(BuildUIConstants.OPEN_TAGGED_BUILD_ACTION, BuildUIConstants.OPEN_TAGGED_BUILD_ACTION_NAME, typeof(BuildUICommands));

            // RefreshBuildDefinition is built from the same arguments as RefreshBuildsFolder, yet
            // it has a public setter where RefreshBuildsFolder has a private one.
            RefreshBuildDefinition = new RoutedUICommand(
                BuildUIConstants.REFRESH_BUILDS_ACTION,
                "RefreshBuilds",
                typeof(BuildUICommands));
            MoveBuildDefinition = new RoutedUICommand(BuildUIConstants.MoveBuildDefinition, BuildUIConstants.MoveBuildDefinitionName, typeof(BuildUICommands));
            MoveBuildFolder = new RoutedUICommand(BuildUIConstants.MoveBuildFolder, BuildUIConstants.MoveBuildFolderName, typeof(BuildUICommands));
            RefreshBuildDefinitionChildFolder = new RoutedUICommand(
                BuildUIConstants.REFRESH_BUILDS_ACTION,
                "RefreshBuilds",
                typeof(BuildUICommands));

            // This command is distinct from RefreshBuildEngineFolder above: it uses a separate
            // constant and a separate name, so each has its own bindings.
            RefreshBuildEngine = new RoutedUICommand(
                    BuildUIConstants.REFRESH_BUILD_ENGINE_ACTION,
                    "RefreshEngine",
                    typeof(BuildUICommands));

            ShowBuildQueue = new RoutedUICommand(BuildUIConstants.BUILD_QUEUE_ACTION, BuildUIConstants.BUILD_QUEUE_ACTION_NAME, typeof(BuildUICommands));

            // Both copy commands take their text and name from BuildUIConstants. Any clipboard
            // work happens in whichever element binds them, since the command object itself holds
            // only strings and an owner type.
            CopyBuildResult = new RoutedUICommand(
                BuildUIConstants.BUILD_RESULT_COPY,
                BuildUIConstants.BUILD_RESULT_COPY_NAME,
                typeof(BuildUICommands));

            CopyBuildResultUrl = new RoutedUICommand(
                BuildUIConstants.BUILD_RESULT_COPY_URL,
                BuildUIConstants.BUILD_RESULT_COPY_URL_NAME,
                typeof(BuildUICommands));

            SubscribeToBuildFeed = new RoutedUICommand(
                BuildUIConstants.SUBSCRIBE_TO_BUILD_FEED,
                BuildUIConstants.SUBSCRIBE_TO_BUILD_FEED_URL_NAME,
                typeof(BuildUICommands));
            RequestBuild = new RoutedUICommand(
                "RequestBuild", com.ibm.team.build.ui.BuildUIResourceUtil.RequestBuild, typeof(BuildUICommands));
            AbandonBuild = new RoutedUICommand(
                "AbandonBuild", com.ibm.team.build.ui.BuildUIResourceUtil.AbandonBuild, typeof(BuildUICommands));
            CancelBuild = new RoutedUICommand(
                "CancelBuild", com.ibm.team.build.ui.BuildUIResourceUtil.CancelBuild_Menu, typeof(BuildUICommands));
            DeleteBuildResult = new RoutedUICommand(
                "DeleteBuild", com.ibm.team.build.ui.BuildUIResourceUtil.DeleteBuildResult_Menu, typeof(BuildUICommands));
            TagBuildResult = new RoutedUICommand(
                "TagBuildResult", com.ibm.team.build.ui.BuildUIResourceUtil.TagBuildResult_Menu, typeof(BuildUICommands));
            CopyListItem = new RoutedUICommand(
                BuildUIConstants.LIST_ITEM_COPY,
                BuildUIConstants.LIST_ITEM_COPY_NAME,
                typeof(BuildUICommands));

            CopyListItemURL = new RoutedUICommand(
                BuildUIConstants.LIST_ITEM_URL_COPY,
                BuildUIConstants.LIST_ITEM_SAVE_AS_NAME,
                typeof(BuildUICommands));

            OpenListItem = new RoutedUICommand(
                BuildUIConstants.LIST_ITEM_OPEN,
                BuildUIConstants.LIST_ITEM_OPEN_NAME,
                typeof(BuildUICommands));

            OpenWithExternalListItem = new RoutedUICommand(
                BuildUIConstants.LIST_ITEM_SAVE_AS,
                BuildUIConstants.LIST_ITEM_SAVE_AS_NAME,
                typeof(BuildUICommands));
        }

        /// <summary>
        /// Unlike most properties here, this one has a public setter. Assigning a new command after
        /// bindings or menu items are created leaves them holding the previous instance, so both
        /// sides must read the property after any replacement.
        /// </summary>
        public static RoutedUICommand RefreshBuildEngine { get; set; }

        /// <summary>
        /// The private setter means only the static constructor assigns this property, so its
        /// instance stays fixed for the life of the application domain.
        /// </summary>
        public static RoutedUICommand ShowBuildQueue { get; private set; }

        /*
         * Search for tagged build command.
         */
        public static RoutedUICommand SearchForTaggedBuilds { get; private set; }

        /*
         * Refresh command.
         */
        public static RoutedUICommand RefreshBuildsFolder { get; private set; }

        /*
         * Refresh command.
         */
        public static RoutedUICommand RefreshBuildDefinitionFolder { get; private set; }

        /*
         * Refresh command.
         */
        public static RoutedUICommand RefreshBuildDefinitionChildFolder { get; private set; }

        /*
         * Refresh command.
         */
        public static RoutedUICommand RefreshBuildEngineFolder { get; private set; }

        /*
         * Command to show the build results.
         */
        public static RoutedUICommand ShowBuildResults { get; private set; }

        /*
         * Command to show the build results.
         */
        public static RoutedUICommand ShowBuildResultsForEngine { get; private set; }

        /*
         * Open latest build command.
         */
        public static RoutedUICommand OpenLatestBuildDetails { get; private set; }

        public static RoutedUICommand ShowBuildActivity { get; private set; }

        /*
         * Open build result command.
         */
        public static RoutedUICommand OpenBuildResult { get; private set; }

        /*
         * Open build definition command.
         */
        public static RoutedUICommand OpenBuildDefinition { get; private set; }

        /*
         * Open build engine command.
         */
        public static RoutedUICommand OpenBuildEngine { get; private set; }

        /*
         * Open build result in browser command.
         */
        public static RoutedUICommand OpenBuildResultInBrowser { get; private set; }

        /*
         * Refresh build definition command.
         */
        public static RoutedUICommand RefreshBuildDefinition { get; set; }

        /// <summary>
        /// MoveBuildDefinition and MoveBuildFolder take both text and name from BuildUIConstants.
        /// Their setters are public, so the same replacement caution as for RefreshBuildEngine
        /// applies.
        /// </summary>
        public static RoutedUICommand MoveBuildDefinition { get; set; }

        public static RoutedUICommand MoveBuildFolder { get; set; }

        /*
         * Subscribe to build feed.
         */
        public static RoutedUICommand SubscribeToBuildFeed { get; set; }

        /**
         * Request a build.
         */
        public static RoutedUICommand RequestBuild { get; set; }

        /**
         * Abandon a build.
         */
        public static RoutedUICommand AbandonBuild { get; set; }

        /**
         * Cancel a build.
         */
        public static RoutedUICommand CancelBuild { get; set; }

        /**
         * Delete a build result.
         */
        public static RoutedUICommand DeleteBuildResult { get; set; }

        /**
         * Tag a build result.
         */
        public static RoutedUICommand TagBuildResult { get; set; }

        /**
         * Copy the specified list item.
         */
        public static RoutedUICommand CopyListItem { get; set; }

        /**
         * Copy the URL of the specified list item.
         */
        public static RoutedUICommand CopyListItemURL { get; set; }

        /**
         * Open the specified list item.
         */
        public static RoutedUICommand OpenListItem { get; set; }

        /**
         * Open the specified list item.
         */
        public static RoutedUICommand OpenWithExternalListItem { get; set; }
    }

}
