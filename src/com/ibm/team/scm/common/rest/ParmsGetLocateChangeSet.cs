using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.scm.common.rest
{
    /// <summary>
    /// Parameters of a change set locate: whether the given change set is in the context item
    /// (a workspace, baseline or baseline set of the given namespace and type), and, when
    /// findInWorkspaceFlows, in which flow targets of that workspace.
    /// </summary>
    public class ParmsGetLocateChangeSet : IParameterWrapper
    {
        public String changeSetItemId;
        public String contextItemId;
        public String contextItemNamespace;
        public String contextItemType;
        public bool findInWorkspaceFlows;
    }
}
