using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.scm.common.rest
{
    /// <summary>
    /// Parameters of IScmRichClientRestService.getSnapshots: the snapshots with the given item ids.
    /// </summary>
    public class ParmsGetSnapshot : IParameterWrapper
    {
        public String[] snapshotItemIds;
    }
}
