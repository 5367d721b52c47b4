/*
 * Holds only string constants, with no methods or state, for building and recognizing web client
 * URLs and naming HTML elements. Most are URL pieces: fragments starting with #action=, key=value
 * query pairs, and path prefixes ending in a slash. Several equal others joined together, so a
 * change to one usually needs the matching composite changed too. Being const, their values are
 * compiled into the code that uses them, which keeps the old text until it is rebuilt.
 */
namespace com.ibm.team.process.ui.web
{
    /// <summary>
    /// The goal of this class is for web work item editor constants 
    /// 
    public class WebEditorConstants
    {
        /// <summary>
        /// A bare key=value pair with no leading ? or &amp;, so the caller must add the separator
        /// that fits its place in the URL.
        /// </summary>
        public const System.String LINKS_TAB = "tab=com.ibm.team.workitem.tab.links";
        /// <summary>
        /// Every fragment constant below that begins with #action= also begins with this string, so
        /// it can detect any action fragment.
        /// </summary>
        public const System.String ACTION = "#action";
        /// <summary>
        /// Ends with itemId= and no value, so the user's item id goes straight after the = sign.
        /// </summary>
        public const System.String USER_VIEW_ACTION = "#action=com.ibm.team.repository.viewUserProfile&itemId=";
        public const System.String USER_ACTION = "/users/";
        public const System.String PROJECT_EDIT_ACTION = "#action=com.ibm.team.process.editProjectArea";
        /// <summary>
        /// Equals #action= followed by VIEW_WORK_ITEM; the two must stay in step.
        /// </summary>
        public const System.String WORK_ITEM_ACTION = "#action=com.ibm.team.workitem.viewWorkItem";
        public const System.String CHANGE_SET_TYPE = "com.ibm.team.scm.ChangeSet";
        public const System.String CHANGE_SET_ACTION = "#action=com.ibm.team.scm.viewChangeSet";
        /// <summary>
        /// The ? form starts a query on a URL that has none yet, while LAYOUT_PARAM uses &amp; to
        /// add the same pair to an existing query.
        /// </summary>
        public const System.String LAYOUT_QUERY_PARAM = "?layout=contentOnly"; //$NON-NLS-1$
        public const System.String LAYOUT_PARAM = "&layout=contentOnly"; //$NON-NLS-1$
        /// <summary>
        /// "layout" + EQUAL + "contentOnly" gives LAYOUT_EQUALS_CONTENTONLY, the pair both layout
        /// params above carry after their separator.
        /// </summary>
        public const System.String LAYOUT_QUERYPARAM_KEY = "layout"; //$NON-NLS-1$
        public const System.String LAYOUT_QUERYPARAM_VALUE = "contentOnly"; //$NON-NLS-1$
        public const System.String LAYOUT_EQUALS_CONTENTONLY = "layout=contentOnly"; //$NON-NLS-1$
        public const System.String RICHCLIENT_EQUALS_TRUE = "richclient=true"; //$NON-NLS-1$
        public const System.String QUERY_TYPE_NAME = "com.ibm.team.workitem.query.QueryDescriptor"; //$NON-NLS-1$
        public const System.String WORK_ITEM_TYPE_NAME = "com.ibm.team.workitem.WorkItem"; //$NON-NLS-1$
        public const System.String VIEW_WORK_ITEM = "com.ibm.team.workitem.viewWorkItem"; //$NON-NLS-1$
        public const System.String NEW_WORK_ITEM = "com.ibm.team.workitem.newWorkItem"; //$NON-NLS-1$
        /// <summary>
        /// Equals #action= followed by NEW_WORK_ITEM.
        /// </summary>
        public const System.String NEW_WORK_ITEM_ACTION = "#action=com.ibm.team.workitem.newWorkItem"; //$NON-NLS-1$
        public const System.String WORK_ITEM_HOME_ACTION = "#action=jazz.viewPage&id=com.ibm.team.workitem"; //$NON-NLS-1$
        /// <summary>
        /// Same value as WORK_ITEM_TYPE_NAME, so both must change together for comparisons between
        /// them to keep matching.
        /// </summary>
        public const System.String WORK_ITEM_TYPE = "com.ibm.team.workitem.WorkItem"; //$NON-NLS-1$
        public const System.String OSLC_RRC_PICKER = "com.ibm.rdm.web.RRCPicker"; //$NON-NLS-1$
        public const System.String WEB_BLANKHTML = "web/dojo/resources/blank.html"; //$NON-NLS-1$
        /// <summary>
        /// The pickers/ path followed by WORKITEM_PICKER_TYPE.
        /// </summary>
        public const System.String OSLC_WORK_ITEM_PICKER = "pickers/com.ibm.team.workitem.WIPicker"; //$NON-NLS-1$
        public const System.String OSLC_RQM_PICKER = "com.ibm.rqm.oslc.TestCasePicker"; //$NON-NLS-1$
        /// <summary>
        /// Both prefixes end with a slash so a name or id is appended directly; they differ only in
        /// the itemName versus itemOid segment.
        /// </summary>
        public const System.String RESOURCE_ITEMNAME_STYLE_WORKITEM_PREFIX = "/resource/itemName/com.ibm.team.workitem.WorkItem/"; //$NON-NLS-1$
        public const System.String OSLC_STYLE_WORKITEM_PREFIX = "/resource/itemOid/com.ibm.team.workitem.WorkItem/"; //$NON-NLS-1$
        public const System.String WORKITEM_PICKER_TYPE = "com.ibm.team.workitem.WIPicker"; //$NON-NLS-1$
        public const System.String WORKITEM_CREATION_DIALOG_TYPE = "com.ibm.team.workitem.WICreationDialog"; //$NON-NLS-1$
        public const System.String NEW_QUERY = "com.ibm.team.workitem.newQuery"; //$NON-NLS-1$
        public const System.String EDIT_QUERY = "com.ibm.team.workitem.editQuery"; //$NON-NLS-1$
        public const System.String PROJECT_AREA_PREFIX = "web/projects/"; //$NON-NLS-1$
        /// <summary>
        /// ABOUT_BLANK is a full URL, while JAVASCRIPT holds only a scheme name without its colon.
        /// </summary>
        public const System.String ABOUT_BLANK = "about:blank";//$NON-NLS-1$
        public const System.String JAVASCRIPT = "javascript";//$NON-NLS-1$
        /// <summary>
        /// Single-character separators for assembling queries, as in QUESTION +
        /// LAYOUT_EQUALS_CONTENTONLY, which gives LAYOUT_QUERY_PARAM.
        /// </summary>
        public const System.String AMPERSAND = "&"; //$NON-NLS-1$
        public const System.String QUESTION = "?"; //$NON-NLS-1$
        public const System.String EQUAL = "="; //$NON-NLS-1$
        public const System.String HREF = "href"; //$NON-NLS-1$
        /// <summary>
        /// Most of these are key=value pairs with no leading separator; SMALLPREVIEW and
        /// TOOLTIPPROVIDER are bare words instead.
        /// </summary>
        public const System.String RENDERING_COMPACT = "rendering=compact"; //$NON-NLS-1$
        public const System.String RENDERING_FULL = "rendering=full"; //$NON-NLS-1$
        public const System.String SMALL_HOVER = "_selector=smallhover"; //$NON-NLS-1$
        public const System.String HOVER = "_selector=hover"; //$NON-NLS-1$
        public const System.String HOVER_SMALL = "hover=small"; //$NON-NLS-1$
        public const System.String SMALLPREVIEW = "smallpreview"; //$NON-NLS-1$
        public const System.String LARGE_PREVIEW = "preview=large"; //$NON-NLS-1$
        public const System.String SMALLPREVIEW1 = "preview=small"; //$NON-NLS-1$
        public const System.String TOOLTIPPROVIDER = "tooltipprovider"; //$NON-NLS-1$
        public const System.String QM_SMALL_HOVER = "_selector=abbrevdocument"; //$NON-NLS-1$
        public const System.String QM_FULL_HOVER = "_selector=fulldocument"; //$NON-NLS-1$
        public const System.String AUTH_REQUIRED = "/auth/authrequired"; //$NON-NLS-1$
        public const System.String ADMIN_PAGE = "/admin"; //$NON-NLS-1$
        /// <summary>
        /// Begins with &amp; and ends with =, so it only fits after an existing query, with the
        /// error text appended after it.
        /// </summary>
        public const System.String ERROR = "&error="; //$NON-NLS-1$
        public const System.String TITLE_CONTEXT_MENU = "title-context-menu"; //$NON-NLS-1$
        public const System.String WORKITEM_SAVE_BUTTON_LABEL = "work-item-save"; //$NON-NLS-1$
        public const System.String WORKITEM_DUMMY_REVERSE_SAVE_LABEL = "dummy-reverse-save-button"; //$NON-NLS-1$
        public const System.String ACTION_HINT_SAVE = "save";//$NON-NLS-1$
        public const System.String ACTION_HINT_DELETE = "delete";//$NON-NLS-1$
        public const System.String UNKNOWN_LINK_TYPE = "unknownLinkType";//$NON-NLS-1$
        public const System.String WORKITEM_HEADER_MENUITEMS = "workitemHeaderMenuItems"; //$NON-NLS-1$
        public const System.String LINK_HEADER_NAME = "link"; //$NON-NLS-1$
        /// <summary>
        /// Two alternative fragment prefixes, with and without the core- segment; each ends in a
        /// hyphen so more text follows.
        /// </summary>
        public const System.String OSLC_FRAGMENT1 = "#oslc-postMessage-"; //$NON-NLS-1$
        public const System.String OSLC_FRAGMENT2 = "#oslc-core-postMessage-"; //$NON-NLS-1$
        public const System.String CREATE_ITEM_LINK_ID = "createItemLink";//$NON-NLS-1$
        public const System.String WORKITEM_INTERNAL_COMMENT = "path=internalComments"; //$NON-NLS-1$
        public const System.String OidcUiInterceptService = "com.ibm.team.repository.service.internal.oidc.IOidcUiInterceptService";
        /// <summary>
        /// This path begins with a slash while OidcEndPoint has none, so each needs a different
        /// join to a base URL.
        /// </summary>
        public const System.String OidcSessionIFrame = "/jazzop/check_session_iframe";
        public const System.String OidcSessionContent = "jsa";
        public const System.String OidcEndPoint = "oidc/endpoint";
        /// <summary>
        /// 4442A: variables for html element tags starts
        /// </summary>
        public const System.String HTML_ANCHOR_TAG = "a";
        /// <summary>
        /// Plain tag names without angle brackets.
        /// </summary>
        public const System.String HTML_SCRIPT_TAG = "script";
        public const System.String HTML_BUTTON_TAG = "button";
        public const System.String HTML_BODY_TAG = "body";
        public const System.String HTML_HEAD_TAG = "head";
        /// <summary>
        /// Same value as LINK_HEADER_NAME, though one names an element and the other a header.
        /// </summary>
        public const System.String HTML_LINK_TAG = "link";
        public const System.String HTML_DIV_TAG = "div";
        public const System.String HTML_STYLE_TAG = "style";
        public const System.String HTML_META_TAG = "meta";
        /// <summary>
        /// Unlike the tag names above, this is an attribute=value pair rather than an element name.
        /// </summary>
        public const System.String HTML_META_TAG_REFRESH = "http-equiv=refresh";
        public const System.String HTML_TEXT_CSS_PROPERTY_VALUE = "text/css";
        public const System.String HTML_STYLE_SHEET_PROPERTY_VALUE = "stylesheet";
        public const System.String HTML_MEDIA_SCREEN_PROPERTY_VALUE = "screen";
        //4442A: variables for html element tags ends
    }//end class
}//end namespace com.ibm.team.process.ui.web
