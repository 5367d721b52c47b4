/*
 * Tree node kinds for SCM views, each a distinct value up to ComponentChangesBucket.
 */
namespace com.ibm.team.scm.ui.util
{
    public enum ScmTreeItemType
    {
        DEFAULT,
        PROJECT_AREA,
        WORKSPACE,
        STREAMS,
        STREAM,
        STREAM_NOT_CONNECTED,
        COMPONENT,
        WORKSPACE_GROUP,
        COMPONENT_FOLDER,
        ComponentChangesBucket,
        /// <summary>
        /// These four names reuse earlier values, so one switch cannot have case labels for both
        /// names.
        /// </summary>
        WORKSPACE_GROUP_FILE_AREA = WORKSPACE_GROUP,
        WORKSPACE_DATA = WORKSPACE,
        STREAMS_ROOT = STREAMS,
        STREAM_DATA = STREAM
    }
}
