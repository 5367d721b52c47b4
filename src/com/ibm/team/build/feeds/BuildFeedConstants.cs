/*
 * Names shared by the build feed code: the provider id and query parameter names used in feed
 * URLs, and the namespace and attribute keys used to read values from build news items.
 */
namespace com.ibm.team.build.feeds
{
    internal class BuildFeedConstants
    {
        /// <summary>
        /// Matches the provider=build text that BuildNewsListener checks for in channel URLs.
        /// </summary>
        public const string BUILD_FEED_PROVIDER_ID = "build";

        public const string BUILD_NAMESPACE = "com.ibm.team.build";
        public const string BUILD_PREFIX = "build";
        public const string QUERY_PARAMETER_BUILD_STATE = "buildState";
        public const string QUERY_PARAMETER_BUILD_STATUS  = "buildStatus";
        public const string QUERY_PARAMETER_BUILD_DEFINITION  = "buildDefinition";
        public const string QUERY_PARAMETER_BUILD_DEFINITION_UUID = "buildDefinitionUUID";

        public const string NS_URI = "http://www.ibm.com/jazz/0.1.0/syndication";

        public const string BUILD_RESULT_CHANGED_EVENT_CATEGORY = "com.ibm.team.build.category.BuildResultChanged";
        public const string KEY_BUILD_STATE = "build.IBuildResult.state";
        public const string KEY_BUILD_STATUS = "build.IBuildResult.status";
        public const string KEY_OLD_BUILD_STATE = "build.IBuildResult.state.old";
        public const string KEY_BUILD_DEFINITION_ID = "build.IBuildResult.buildDefinitionId";
        public const string KEY_BUILD_LABEL = "build.IBuildResult.label";
        /// <summary>
        /// Read together with NS_URI to get the build result UUID of a news item.
        /// </summary>
        public const string ITEMID = "itemId";
    }
}
