/*
 * Holds two nested handlers, one for backups and one for deleted content; many requests here embed
 * it as sandboxUpdateDilemmaHandler.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsSandboxUpdateDilemmaHandler")]
    public class ParmsSandboxUpdateDilemmaHandler : IValidatingParameterWrapper
    {
		public ParmsBackupDilemmaHandler backupDilemmaHandler = null;
		public ParmsDeletedContentDilemmaHandler deletedContentDilemmaHandler = null;
    }
}
