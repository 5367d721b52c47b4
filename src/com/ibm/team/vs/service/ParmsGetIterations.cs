using com.ibm.team.foundation.dtos;

namespace com.ibm.team.vs.service
{
    /// <summary>
    /// Names the development line (or, for the team area call, the team area) whose iterations are
    /// listed, and whether archived iterations are included.
    /// </summary>
    public class ParmsGetIterations : IParameterWrapper
    {
        public string uuid;
        public bool includeArchived;
    }
}
