using com.ibm.team.foundation.dtos;

namespace com.ibm.team.repository.common.util
{
    /// <summary>
    /// Names an item by its UUID.
    /// </summary>
    public class ParmsUUID : IParameterWrapper
    {
        public string uuid;
    }
}
