/*
 * Holds only a nullable int id, which stays null rather than zero when unset.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsSyncSameOccurrences")]
    public class ParmsSyncSameOccurrences : IValidatingParameterWrapper
    {
		public int? id = null;
    }
}
