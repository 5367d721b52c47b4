using com.ibm.team.foundation.dtos;

namespace com.ibm.team.vs.service
{
    /// <summary>
    /// Names the user whose project and team areas <see cref="IVSClientService.getProcessAreasForUser"/> lists.
    /// </summary>
    public class ParmsGetProcessAreasForUser : IParameterWrapper
    {
        public string userId;
    }
}
