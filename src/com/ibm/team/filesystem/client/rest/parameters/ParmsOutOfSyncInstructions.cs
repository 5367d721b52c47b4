/*
 * Holds four optional out-of-sync settings, two strings and two nullable flags, and is embedded by
 * several request objects here, such as ParmsProcessAcceptQueue.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsOutOfSyncInstructions")]
    public class ParmsOutOfSyncInstructions : IParameterWrapper
    {
		public string outOfSyncWithPendingChanges = null;
		public string outOfSyncNoPendingChanges = null;
		public bool? deleteRemovedShares = null;
		public bool? preserveLocalChanges = null;
    }
}
