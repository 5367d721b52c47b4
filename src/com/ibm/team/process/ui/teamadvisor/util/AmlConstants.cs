/*
 * Shared string tags, keys and type values kept in one place. They are static fields, not const,
 * so any code can reassign them and every reader sees the new value.
 */
namespace com.ibm.team.process.ui.teamadvisor.util
{
    public static class AmlConstants
    {
        public static string CHANGESET_PARM_TAG = "changeset-parm-tag";
        public static string COMPONENT_PARM_TAG = "component-parm-tag";
        public static string WORKSPACE_PARM_TAG = "workspace-parm-tag";
        public static string PROCESS_AREA_PARM_TAG = "process-area-parm-tag";
        public static string WORKITEM_PARM_TAG = "workitem-parm-tag";
        public static string VERSIONABLE_PARM_TAG = "versionable-parm-tag";
        public static string REPOSITORY_KEY = "repository";
        public static string UUIDS_KEY = "uuids";
        public static string COMPONENT_KEY = "component-uuid";
        public static string WORKSPACE_KEY = "workspace-uuid";
        public static string TYPE_FILE = "file";
        public static string TYPE_WORKSPACE = "workspace";
        public static string CONTEXT_TYPE_KEY = "context-type";
        public static string TYPE_KEY = "type";
        public static string CONTEXT_UUID = "context_uuid";
    }
}
