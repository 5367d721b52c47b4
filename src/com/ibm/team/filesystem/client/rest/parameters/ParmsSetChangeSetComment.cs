/*
 * Pairs a ParmsChangeSet with the comment string to set on it.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsSetChangeSetComment")]
    public class ParmsSetChangeSetComment : IValidatingParameterWrapper
    {
		public ParmsChangeSet changeSet = null;
		public string comment = null;
    }
}
