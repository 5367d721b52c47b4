/*
 * Holds a nullable int id, which is null rather than zero when unset, plus an optional
 * ParmsExternalTool.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsSyncDescription")]
    public class ParmsSyncDescription : IValidatingParameterWrapper
    {
		public int? id = null;
		public ParmsExternalTool externalTool = null;
    }
}
