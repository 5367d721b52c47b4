using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.service.rest
{
    /// <summary>
    /// Parameters of IFilesystemRestService.getChangeSet: the change set with the given item id.
    /// </summary>
    public class ParmsGetChangeSet : IParameterWrapper
    {
        public String changeSetItemId;
    }
}
