/*
 * Plain data holder for the inputs the explorer helpers take: an open mode, change set or
 * component IDs, a repository URL and context ID, and a pair of contexts A and B with a group name
 * and container item ID for each side. It has no behavior of its own.
 */
using System;
using com.ibm.team.filesystem.client.rest.parameters;

namespace com.ibm.team.filesystem.ui.data
{
    public class ChangeSetConfigInput
    {
        public static int NONE = 0;
        /// <summary>
        /// OpenMode starts at 1, so the static NONE value (0) matches no member, and a Mode
        /// property that was never set holds the enum default 0, which equals NONE.
        /// </summary>
        public enum OpenMode { Open=1, Compare=2, LinkedGroup = 3, Accept = 4 };
        public Boolean IsInComing { get; set; }
        public OpenMode Mode { get; set; }
        public String[] ChangeSetIDs { get; set; }
        public String  RepositoryURL { get; set; }
        public String ContextID { get; set; }
        public String ContextIDType { get; set; }
        public String ComponentID { get; set; }
        public String[] ComponentIDs { get; set; }
        public String WorkspaceStreamContextID { get; set; }
        public String OnlyInGroupNameA { get; set; }
        public String OnlyInGroupNameB { get; set; }
        public ParmsContext ContextA { get; set; }
        public ParmsContext ContextB { get; set; }
        /// <summary>
        /// GROUP CONTAINER ITEM-ID
        /// </summary>
        public String ComponentContainerItemIdA { get; set; }
        /// <summary>
        /// GROUP CONTAINER ITEM-ID
        /// </summary>
        public String ComponentContainerItemIdB { get; set; }
    }
}
