using System;

using com.ibm.team.feeds.resources;

using System.Drawing;


namespace com.ibm.team.feeds {
    /// <summary>
    /// Shared keys, file names and colors for the feeds client. Const values are compiled into
    /// calling assemblies, so a caller built against an older value keeps it until rebuilt; the
    /// static fields are read at run time.
    /// </summary>
    public class FeedsConstants
    {
        /** Feed provider query parameter */
        public const string QUERY_FEED_PROVIDER = "provider";

        /** Feed menu actions ***/
        public const string NEW_TEAM_EVENT_SUBSCRIPTION = "NewTeamEventSubscription";
        /// <summary>
        /// Menu action keys. Handlers match on these exact strings, so renaming a value changes
        /// which action a handler recognizes.
        /// </summary>
        public const string REFRESH = "Refresh";
        public const string OPEN = "Open";
        public const string DELETE = "Delete";
        public const string MARK_READ = "MarkRead";
        public const string PROPERTIES = "Properties";
        public const string NEW_FEED_SUBSCRIPTION = "NewFeedSubscription";

        /** Namespace key for process extensions */
        public const string PROCESS_NAMESPACE_URI = "com.ibm.team.process";
        /// <summary>
        /// Key of the item id extension under PROCESS_NAMESPACE_URI. It has the same text as
        /// CUSTOM_TAG_ITEM_ID and CUSTOM_TAG_DEFAULT_ITEMID.
        /// </summary>
        public const string FEED_EXTENSION_ITEMID = "itemId";

        /** Event category for messageAtMe action */
        public const string MESSAGE_EVENT_CATEGORY = "com.ibm.team.feeds.messagesAtMe";

        /** Interop categories */
        public const string EVENT_CONNECTOR_INFO = "com.ibm.team.interop.event.info";
        /// <summary>
        /// Categories are compared by exact, case-sensitive string equality wherever news items are
        /// matched against category lists.
        /// </summary>
        public const string EVENT_CONNECTOR_ERROR = "com.ibm.team.interop.event.error";
        public const string EVENT_CONNECTOR_SUCCESS = "com.ibm.team.interop.event.success";
        
        /** Report categories */
        public const string EVENT_NEW_REPORT_TEMPLATE = "com.ibm.team.reports.eventCategory.createTemplate";
        /// <summary>
        /// Report categories share one prefix and differ only in the last segment; each value must
        /// match the category text on the news item exactly.
        /// </summary>
        public const string EVENT_MODIFY_REPORT_TEMPLATE = "com.ibm.team.reports.eventCategory.modifyTemplate";
        public const string EVENT_DELETE_REPORT_TEMPLATE = "com.ibm.team.reports.eventCategory.deleteTemplate";
        public const string EVENT_DELETE_REPORT = "com.ibm.team.reports.eventCategory.deleteReport";

        /** Custom tag for attaching a resourceURL to a newsItem */
        public const string CUSTOM_TAG_RESOURCE_URL = "resourceURL";

        /** Namespace for tags specifically used in a newsItem element */
        public const string NS_URI = "http://www.ibm.com/jazz/0.1.0/syndication";

        /** Category name for work item events */
        public readonly string CATEGORY_WORKITEM = "";
        /** Category name for build events */
        public readonly string CATEGORY_BUILD = "";
        /** Category name for change set events */
        public readonly string CATEGORY_CHANGESET = "";

        /** File name for the work item unread event icon */
        public static readonly String WORKITEM_ICON = "workitem.gif"; //$NON-NLS-1$
        /** File name for the build unread event icon */
        public static readonly String BUILD_ICON = "build_result.gif"; //$NON-NLS-1$
        /** File name for the stream icon */
        public static readonly String STREAM_ICON = "stream.gif"; //$NON-NLS-1$
        /** File name for the component icon */
        public static readonly String COMPONENT_ICON = "component.gif"; //$NON-NLS-1$
        /** File name for the Change Explorer icon */
        public static readonly String CHANGE_EXPLORER_ICON = "compchange_obj.gif"; //$NON-NLS-1$
        /** File name for the baseline icon */
        public static readonly String BASELINE_ICON = "baseline.gif"; //$NON-NLS-1$
        /** File name for the news icon */
        public static readonly String NEWS_ICON = "news.gif"; //$NON-NLS-1$
        /** File name for the blank icon */
        public static readonly String BLANK_ICON = "blank.gif"; //$NON-NLS-1$
        /** File name for the blank overlay icon */
        public static readonly String BLANK_OVER_ICON = "blank_ov.gif"; //$NON-NLS-1$
        /** File name for the exclamation mark icon */
        public static readonly String ERROR_ICON = "error_co.gif"; //$NON-NLS-1$
        /** File name for the progress icon */
        public static readonly String PROGRESS_ICON = "progress.gif"; //$NON-NLS-1$
        /** File name for the feed item read icon icon */
        public static readonly String READ_NEWSITEM_ICON = "feeditem_read.gif"; //$NON-NLS-1$
        /** File name for the feed item unread icon icon */
        public static readonly String UNREAD_NEWSITEM_ICON = "feeditem_unread.gif"; //$NON-NLS-1$
        /** File name for team message feed  title icon */
        public static readonly String FEED_TITLE_ICON = "feeds_title_obj.gif"; //$NON-NLS-1$
        /** File name for project area created icon */
        public static readonly String PA_CREATED = "create_pa_co.gif"; //$NON-NLS-1$
        /** File name for team area created icon */
        public static readonly String TA_CREATED = "create_ta_co.gif"; //$NON-NLS-1$
        /** File name for publish and subscribe icon */
        public static readonly String APPR_GENERIC = "appr_generic.gif"; //$NON-NLS-1$

        public static readonly String FEED_SERVICE_NAME = "com.ibm.team.repository.common.internal.IFeedService"; //$NON-NLS-1$

        /** The type of feed whose news is labelled by the label provider its provider registers (the build feeds) */
        public static readonly com.ibm.team.feeds.utils.FeedTypes TYPE_FEED_FROM_PROVIDER = com.ibm.team.feeds.utils.FeedTypes.BUILD;

        /** URI Parameter seperator */
        public static readonly String URI_PARAMETER_SEPARATOR = "?";

        /**
         * URI separator
         */
        public static readonly String URI_SEPARATOR = "/"; //$NON-NLS-1$

        /**
         * Default parameter separator
         */
        public static readonly String PARAMETER_SEPARATOR = "&"; //$NON-NLS-1$

        /*
         * Feed providers 
         */
        public static readonly String PROVIDER_BUILD = "build"; //$NON-NLS-1$
        /// <summary>
        /// Values sent for the provider query parameter. Casing differs between entries, so keep
        /// each value exactly as written.
        /// </summary>
        public static readonly String PROVIDER_CONTRIBUTOR = "usermodified"; //$NON-NLS-1$
        public static readonly String PROVIDER_WORKITEM = "WorkItem"; //$NON-NLS-1$
        public static readonly String PROVIDER_SCM = "scmUserHistory"; //$NON-NLS-1$
        public static readonly String PROVIDER_TEAM = "team"; //$NON-NLS-1$

        /*
         *  Available feed parameters
         */
        public static readonly String PROVIDER_NAME = "provider"; //$NON-NLS-1$
        /// <summary>
        /// Query parameter names, joined with URI_PARAMETER_SEPARATOR and PARAMETER_SEPARATOR, e.g.
        /// "?provider=build&amp;project_area=X".
        /// </summary>
        public static readonly String ITEM_TYPE_NAME = "itemType"; //$NON-NLS-1$
        public static readonly String PROJECT_AREA_NAME = "project_area"; //$NON-NLS-1$
        public static readonly String PROJECT_AREA_ID = "project_area_id"; //$NON-NLS-1$
        public static readonly String TEAM_NAME = "team"; //$NON-NLS-1$ 
        public static readonly String TEAM_AREA_NAME = "team_area"; //$NON-NLS-1$
        public static readonly String TEAM_AREA_ID = "team_area"; //$NON-NLS-1$
        public static readonly String USER_NAME = "user"; //$NON-NLS-1$
        public static readonly String SERVICE = "service"; //$NON-NLS-1$

        /*
         * Variable placeholders
         */
        public static readonly String USER_PARAMETER = "{$user}"; //$NON-NLS-1$

        /** color of the title in team message feed views */
        public static readonly Color TITLE_COLOR = Color.RoyalBlue;
        /** color of the outline for team message feed title views */
        public static readonly Color OUTLINE_COLOR = Color.LightGray;
        /** color of the gradient for the team message feed title views */
        public static readonly Color GRADIENT_COLOR = Color.LightBlue;
        /** color of the sidebar in team message feed views */
        public static readonly Color SIDEBAR_COLOR = Color.Black;
        /** font family to display the sidbar titles with */
        public static readonly string TITLE_FONT = "Tahoma";

        /// <summary>
        /// Unlike the fields above, these are neither const nor readonly. An assignment anywhere
        /// changes the value for every later reader.
        /// </summary>
        public static String SYSTEM_FEED_CATEGORY = "com.ibm.team.feed.core.SystemFeed";
        public static String FEED_EXTENSION_NAMESPACE_URI = "http://www.ibm.com/team/Feed";
        public static String FEED_EXTENSION_PREFIX = "team.feed";
        /// <summary>
        /// Same text as NS_URI. InitParams looks up the itemId, Workspace and Component attributes
        /// under this namespace.
        /// </summary>
        public static String DEFAULT_EXTENSION_NAMESPACE_URI = "http://www.ibm.com/jazz/0.1.0/syndication";
        public static String DEFAULT_EXTENSION_PREFIX = "syndication";

        /// <summary>
        /// Relation values. GetSecondaryImageUri maps owner, creator, modifier, subscriber and
        /// consumer to icons; unknown and contributor fall through to the blank icon.
        /// </summary>
        public static String SUBJREL_UNKNOWN = "unknown";
        public static String SUBJREL_CREATOR = "creator";
        public static String SUBJREL_OWNER = "owner";
        public static String SUBJREL_SUBSCRIBER = "subscriber";
        public static String SUBJREL_MODIFIER = "modifier";
        public static String SUBJREL_CONSUMER = "consumer";
        public static String SUBJREL_CONTRIBUTOR = "contributor";

        /// <summary>
        /// Static field initializers run in textual order, so the SUBJREL fields must stay above
        /// these or the tags would read as null. Changing a SUBJREL value also renames these tags.
        /// </summary>
        public static String CUSTOM_TAG_CREATOR = FeedsConstants.SUBJREL_CREATOR;
        public static String CUSTOM_TAG_OWNER = FeedsConstants.SUBJREL_OWNER;
        public static String CUSTOM_TAG_MODIFIER = FeedsConstants.SUBJREL_MODIFIER;

        /// <summary>
        /// An indexed tag is this prefix plus an index, e.g. "consumer_" + 2 gives "consumer_2";
        /// the count is stored under "consumer_count".
        /// </summary>
        public static String CUSTOM_TAG_CONSUMER_INDEXED = FeedsConstants.SUBJREL_CONSUMER + "_";
        public static String CUSTOM_TAG_CONSUMER_COUNT = FeedsConstants.SUBJREL_CONSUMER + "_count";

        public static String CUSTOM_TAG_SUBSCRIBER_INDEXED = FeedsConstants.SUBJREL_SUBSCRIBER + "_";
        public static String CUSTOM_TAG_SUBSCRIBER_COUNT = FeedsConstants.SUBJREL_SUBSCRIBER + "_count";

        /// <summary>
        /// Tag names are case sensitive. InitParams looks up "Workspace" and "Component" with
        /// capital letters.
        /// </summary>
        public static String CUSTOM_TAG_WORKSPACE = "Workspace";

        public static String CUSTOM_TAG_ITEM_ID = "itemId";

        public static String CUSTOM_TAG_COMPONENT = "Component";

        public static String CUSTOM_TAG_SEVERITY = "severity";
        public static String SEVERITY_MINOR = "minor";
        public static String SEVERITY_NORMAL = "normal";
        public static String SEVERITY_MAJOR = "major";
        public static String SEVERITY_CRITICAL = "critical";
        public static String SEVERITY_BLOCKER = "blocker";

        public static String CUSTOM_TAG_DEFAULT_REPOSITORY_URL = "repositoryURL";
        public static String CUSTOM_TAG_DEFAULT_TYPE_NAMESPACE = "typeNamespace";
        public static String CUSTOM_TAG_DEFAULT_TYPE_NAME = "typeName";
        public static String CUSTOM_TAG_DEFAULT_ITEMID = "itemId";
        public static String CUSTOM_TAG_DEFAULT_TAG_STATEID = "stateId";
        public static String CUSTOM_TAG_DEFAULT_REFTYPES = "reference_types";

        /// <summary>
        /// Same text as USER_PARAMETER and as FeedTimeStampManager's own USER_VARIABLE. The
        /// timestamp store replaces its own copy with the user name, so a URL gets replaced only
        /// while the two texts match.
        /// </summary>
        public static String USER_VARIABLE = "{$user}";

        public static String DEFAULT_ENCODING = "utf-8";

        /// <summary>
        /// Read from the resource class once, when FeedsConstants is initialized. A culture change
        /// after that does not update these titles.
        /// </summary>
        public static String DEAFULT_BUILD_FEED_TITLE = FeedsLibraryResources.Title_Build_Feed;
        public static String DEFAULT_WORKITEM_FEED_TITLE = FeedsLibraryResources.Title_Workitem_Feed;
    }

   
}
