/*
 * Exposes resource strings for replace-component and unload confirmations as public static fields.
 */
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.util
{
    public class CommonScmMessages
    {
        /// <summary>
        /// The fields are not readonly, so any caller can reassign them, and they keep the resource
        /// values read at type initialization.
        /// </summary>
        public static string CONFIRM_REPLACE_COMPONENT_TITLE = SCMUILibraryResources.CONFIRM_REPLACE_COMPONENT_TITLE;
        public static string CONFIRM_REPLACE_COMPONENTS_STREAM_MESSAGE = SCMUILibraryResources.CONFIRM_REPLACE_COMPONENTS_STREAM_MESSAGE;
        public static string CONFIRM_REPLACE_COMPONENTS_WORKSPACE_MESSAGE = SCMUILibraryResources.CONFIRM_REPLACE_COMPONENTS_WORKSPACE_MESSAGE;
        public static string CONFIRM_UNLOAD_TITLE = SCMUILibraryResources.CONFIRM_UNLOAD_TITLE;
        public static string UNLOAD_REMOVE_COMPONENT_MESSAGE = SCMUILibraryResources.UNLOAD_REMOVE_COMPONENT_MESSAGE;
    }
}
