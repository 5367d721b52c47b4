/*
 * Holds three direction strings, one each for overlapping active change sets, a port in progress
 * and a gap.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsResumeDilemmaHandler")]
    public class ParmsResumeDilemmaHandler : IParameterWrapper
    {
		public string activeChangeSetsOverlapDirection = null;
		public string portInProgressDirection = null;
		public string gapDirection = null;
    }
}
