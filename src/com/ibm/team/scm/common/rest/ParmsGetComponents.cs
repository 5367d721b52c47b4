using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.scm.common.rest
{
    /// <summary>
    /// Parameters of the component requests of IScmRichClientRestService: the components with the
    /// given item ids.
    /// </summary>
    public class ParmsGetComponents : IParameterWrapper
    {
        public String[] componentItemIds;
        public bool skipInaccessibleComponents;
        public bool skipComponentsNotFound;
    }
}
