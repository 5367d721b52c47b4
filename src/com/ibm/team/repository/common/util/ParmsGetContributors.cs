using com.ibm.team.foundation.dtos;

namespace com.ibm.team.repository.common.util
{
    /// <summary>
    /// Selects the contributors with the given user id.
    /// </summary>
    public class ParmsGetContributors : IParameterWrapper
    {
        public string userId;
    }
}
