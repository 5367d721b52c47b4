using com.ibm.team.foundation.dtos;

namespace com.ibm.team.vs.service
{
    /// <summary>
    /// Selects the project areas <see cref="IVSClientService.getAllProjectAreas"/> lists: without
    /// the archived ones, or only the archived ones. Both are sent as given.
    /// </summary>
    public class ParmsGetAllProjectAreas : IParameterWrapper
    {
        public bool hideArchivedProjects;
        public bool onlyArchivedProjects;
    }
}
