using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.scm.service.rest
{
    /// <summary>
    /// Parameters of IScmRestService.getWorkspacesByName: the workspaces and/or streams whose name
    /// (or, with matchOwners, whose owner's name) matches the filter, at most count of them.
    /// </summary>
    public class ParmsGetWorkspacesByName : IParameterWrapper
    {
        public String nameFilter;
        public bool? matchWorkspaces;
        public bool? matchStreams;
        public bool? matchOwners;
        public int? count;
    }
}
