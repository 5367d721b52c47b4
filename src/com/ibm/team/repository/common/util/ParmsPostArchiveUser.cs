using com.ibm.team.foundation.dtos;

namespace com.ibm.team.repository.common.util
{
    /// <summary>
    /// Names the user to archive. The client makes no call that takes it, so it carries no fields yet.
    /// </summary>
    public class ParmsPostArchiveUser : IParameterWrapper
    {
    }
}
