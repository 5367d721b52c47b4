using System;

namespace com.ibm.team.scm.service.rest
{
    /// <summary>
    /// What the file search looks for: files whose name matches name (a pattern, case-sensitive
    /// when isNameCaseSensitive), in the component componentItemId (null for every component) of
    /// the workspace or stream locationItemId, at most length of them.
    /// </summary>
    public class ParmsFileSearchCriteria
    {
        public String componentItemId;
        public String locationItemId;
        public String contextType;
        public String name;
        public bool isNameCaseSensitive;
        public String versionableItemType;
        public String versionableItemTypeNamespace;
        public int length;
    }
}
