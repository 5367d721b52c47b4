using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.scm.common.rest
{
    /// <summary>
    /// Parameters of IScmRichClientRestService.getChangeSetLocations: which of the given
    /// workspaces, streams, baselines and snapshots hold the given change sets (and ports of them
    /// when includePorts).
    /// </summary>
    public class ParmsGetChangeSetLocations : IParameterWrapper
    {
        public String[] changeSetItemIds;
        public String[] workspaceItemIds;
        public String[] baselineItemIds;
        public String[] snapshotItemIds;
        public bool? includePorts;
    }
}
