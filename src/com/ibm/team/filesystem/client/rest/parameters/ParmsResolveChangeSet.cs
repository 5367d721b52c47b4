/*
 * Holds a ParmsContext plus six nullable flags, each null until set so that an unset option stays
 * distinct from false; ParmsPendingPatches embeds it as settings.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsResolveChangeSet")]
    public class ParmsResolveChangeSet : IParameterWrapper
    {
		public ParmsContext context = null;
		public bool? includeFoldersInChangeLists = null;
		public bool? includeChanges = null;
		public bool? includeOslcLinks = null;
		public bool? includeUnchangedFiles = null;
		public bool? includeSubComponentIds = null;
		public bool? skipSubcomponentInfoFile = null;
    }
}
