using com.ibm.team.foundation.dtos;

namespace com.ibm.team.repository.common.util
{
    /// <summary>
    /// Names the user whose licenses are asked for.
    /// </summary>
    public class ParamUserId : IParameterWrapper
    {
        public string userId;
    }
}
