using com.ibm.team.foundation.dtos;

namespace com.ibm.team.vs.service
{
    /// <summary>
    /// Names the project area whose development lines are listed, and whether archived lines are
    /// included.
    /// </summary>
    public class ParmsGetDevelopmentLines : IParameterWrapper
    {
        public string uuid;
        public bool includeArchived;
    }
}
