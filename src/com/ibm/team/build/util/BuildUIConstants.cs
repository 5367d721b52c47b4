/*
 * Holds pairs of build UI action values: each *_NAME string is a fixed identifier, and its partner
 * holds text taken from BuildUIResources during static initialization. Resource lookups are not
 * compile-time constants, so those partners are static readonly or plain static rather than const.
 * Several actions share one resource string, which gives them the same text but different
 * identifiers, and three identifiers are all the string "Open". Event category names and
 * repository and web URI templates close out the class.
 */
using System;

namespace com.ibm.team.build.util
{
	public class BuildUIConstants
    {
        public const string REFRESH_BUILDS_ACTION_NAME = "RefreshBuilds";
		/// <summary>
		/// The refresh actions for builds, engine, definitions and engines all use the same
		/// RefreshBuildsFolder text.
		/// </summary>
		public static readonly String REFRESH_BUILDS_ACTION = com.ibm.team.build.resources.BuildUIResources.RefreshBuildsFolder;

        public const string REFRESH_BUILD_ENGINE_ACTION_NAME = "RefreshEngine";
		public static readonly String REFRESH_BUILD_ENGINE_ACTION = com.ibm.team.build.resources.BuildUIResources.RefreshBuildsFolder;

        public const string REFRESH_BUILD_DEF_ACTION_NAME = "RefreshBuildDefinitions";
        public static readonly String REFRESH_BUILD_DEF_ACTION = com.ibm.team.build.resources.BuildUIResources.RefreshBuildsFolder;

        public const string REFRESH_BUILD_ENG_ACTION_NAME = "RefreshBuildEngines";
        public static readonly String REFRESH_BUILD_ENG_ACTION = com.ibm.team.build.resources.BuildUIResources.RefreshBuildsFolder;

        public const string SHOW_BUILD_RESULTS_ACTION_NAME = "ShowBuildResults";
        public static readonly String SHOW_BUILD_RESULTS_ACTION = com.ibm.team.build.resources.BuildUIResources.ShowBuildResults_Menu;
        
        public const string SHOW_BUILD_RESULTS_ENGINE_ACTION_NAME = "ShowBuildResultsForEngine";
        public static readonly String SHOW_BUILD_RESULTS_ENGINE_ACTION = com.ibm.team.build.resources.BuildUIResources.ShowBuildResultsForEngine_Menu;

        public const string OPEN_LATEST_BUILD_ACTION_NAME = "OpenLatestBuildDetails";
        public static readonly String OPEN_LATEST_BUILD_ACTION = com.ibm.team.build.resources.BuildUIResources.OpenLatestBuildDetails_Menu;
        
        public const string SHOW_BUILD_ACTIVITY_ACTION_NAME = "ShowBuildActivity";
        public static readonly String SHOW_BUILD_ACTIVITY_ACTION = com.ibm.team.build.resources.BuildUIResources.ShowBuildActivity;
        
        //Build Result related Constants
        public const string OPEN_BUILD_RESULT_ACTION_NAME = "Open";
        public static readonly String OPEN_BUILD_RESULT_ACTION = com.ibm.team.build.resources.BuildUIResources.OpenBuildResult_Menu;
        
        /// <summary>
        /// Same "Open" identifier as the build result action above and the engine action below; the
        /// definition and engine actions also share their Open_Menu text.
        /// </summary>
        public const string OPEN_BUILD_DEFINITION_ACTION_NAME = "Open";
        public static readonly String OPEN_BUILD_DEFINITION_ACTION = com.ibm.team.build.resources.BuildUIResources.Open_Menu;

        public const string OPEN_BUILD_ENGINE_ACTION_NAME = "Open";
        public static readonly String OPEN_BUILD_ENGINE_ACTION = com.ibm.team.build.resources.BuildUIResources.Open_Menu;

        /// <summary>
        /// These are const, so their values are copied into any assembly compiled against them;
        /// changing one needs those callers rebuilt to see the new value.
        /// </summary>
        public const string BUILD_RESULT_CHANGED_EVENT_CATEGORY = "com.ibm.team.build.category.BuildResultChanged";
        public const string BUILD_RESULT_DELETED_EVENT_CATEGORY = "com.ibm.team.build.category.BuildResultDeleted";
        
        /// <summary>
        /// From here on the pairs are plain static fields, not const or readonly, so they are set
        /// at type initialization and can be reassigned at run time.
        /// </summary>
        public static string OPEN_TAGGED_BUILD_ACTION = com.ibm.team.build.resources.BuildUIResources.SearchForTaggedBuilds;
        public static string OPEN_TAGGED_BUILD_ACTION_NAME = "SearchForTaggedBuilds";

        // request a build
        public static string REQUEST_BUILD_ACTION = com.ibm.team.build.resources.BuildUIResources.RequestBuild;
        public static string REQUEST_BUILD_ACTION_NAME = "RequestBuild";

        public static string BUILD_QUEUE_ACTION = com.ibm.team.build.resources.BuildUIResources.ShowBuildQueue_Menu;
        public static string BUILD_QUEUE_ACTION_NAME = "BuildQueue";
        
        /// <summary>
        /// Build result copy and list item copy share the Copy text, and the two URL copies share
        /// CopyURL_Menu.
        /// </summary>
        public static string BUILD_RESULT_COPY = com.ibm.team.build.resources.BuildUIResources.Copy;
        public static string BUILD_RESULT_COPY_NAME = "CopyBuildResult";
        
        public static string BUILD_RESULT_COPY_URL = com.ibm.team.build.resources.BuildUIResources.CopyURL_Menu;
        public static string BUILD_RESULT_COPY_URL_NAME = "CopyBuildResultURL";
        
        public static string SUBSCRIBE_TO_BUILD_FEED = com.ibm.team.build.resources.BuildUIResources.SubscribeToBuildFeed_Menu;
        public static string SUBSCRIBE_TO_BUILD_FEED_URL_NAME = "SubscribeToBuildFeed";
        
        public static string LIST_ITEM_COPY = com.ibm.team.build.resources.BuildUIResources.Copy;
        public static string LIST_ITEM_COPY_NAME = "CopyListItem";
        
        public static string LIST_ITEM_URL_COPY = com.ibm.team.build.resources.BuildUIResources.CopyURL_Menu;
        public static string LIST_ITEM_URL_COPY_NAME = "CopyListItemURL";

        public static string LIST_ITEM_OPEN = com.ibm.team.build.resources.BuildUIResources.Open;
        public static string LIST_ITEM_OPEN_NAME = "OpenListItem";
        
        public static string LIST_ITEM_SAVE_AS = com.ibm.team.build.resources.BuildUIResources.Download;
        public static string LIST_ITEM_SAVE_AS_NAME = "SaveAsListItem";
        
        public static string OPEN_BUILDRESULT_IN_BROWSER = com.ibm.team.build.resources.BuildUIResources.OpenBuildResultInBrowser_Menu;
        public static string OPEN_BUILDRESULT_IN_BROWSER_NAME = "OpenBuildResultInBrowser";
        
        /// <summary>
        /// Moving a definition and moving a folder show the same MoveMenu text and differ only by
        /// identifier.
        /// </summary>
        public static string MoveBuildDefinition = com.ibm.team.build.resources.BuildUIResources.MoveMenu;
        public static string MoveBuildDefinitionName = "BuildDefinitionMove";

        public static string MoveBuildFolder = com.ibm.team.build.resources.BuildUIResources.MoveMenu;
        public static string MoveBuildFolderName = "BuildFolderMove";

        //Uri
        public static string BUILD_PRESENTATION_URI = "resource/itemOid/com.ibm.team.build.BuildResult/";
        /// <summary>
        /// Like BUILD_PRESENTATION_URI, a relative resource path ending in a slash, with the item
        /// type as its last segment.
        /// </summary>
        public static string BUILD_WORKSPACE_URI = "resource/itemOid/com.ibm.team.scm.Workspace/";
        /// <summary>
        /// Format template: {0} is joined directly to "web/", so it needs a trailing slash to form
        /// its own path segment; {1} fills the project segment and {2} the id value. With {0} as R
        /// ending in "/", project P and id I, the result is R +
        /// "web/projects/P#action=com.ibm.team.scm.browseSnapshot&amp;id=I".
        /// </summary>
        public static string BUILD_SNAPSHOT_WEB_URI = "{0}web/projects/{1}#action=com.ibm.team.scm.browseSnapshot&id={2}";
        public static string BUILD_DEFITION_WEB_URI = "{0}web/projects/{1}#action=com.ibm.team.build.editDefinition&id={2}";
        /// <summary>
        /// Same placeholders as the two templates above; only the action value after "action="
        /// differs.
        /// </summary>
        public static string BUILD_ENGINE_WEB_URI = "{0}web/projects/{1}#action=com.ibm.team.build.editEngine&id={2}";
     }
}
