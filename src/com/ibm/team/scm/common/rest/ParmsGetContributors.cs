using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.scm.common.rest
{
    /// <summary>
    /// Parameters of IScmRichClientRestService.getContributors: the contributors with the given
    /// item ids.
    /// </summary>
    public class ParmsGetContributors : IParameterWrapper
    {
        public String[] contributorItemIds;
    }
}
