using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.scm.common.rest
{
    /// <summary>
    /// Parameters of IScmRichClientRestService.postGetVersionableIdentifiers: the version
    /// identifiers of the given versionable states.
    /// </summary>
    public class ParmsGetVersionableIdentifiers : IParameterWrapper
    {
        public String[] versionableStateIds;
    }
}
