/*
 * Targets an existing ParmsWorkspace and carries optional updates to its name, description, read
 * scope, owner, flow targets, configuration, lock patterns and component hierarchy; every field
 * starts null.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsPutWorkspace")]
    public class ParmsPutWorkspace : IValidatingParameterWrapper
    {
		public ParmsWorkspace workspace = null;
		public string name = null;
		public string description = null;
		public ParmsReadScope readScope = null;
		public string newOwnerItemId = null;
		public string newOwnerItemType = null;
		/// <summary>
		/// Flow targets to drop are given as plain workspaces, while the entries in flowTargets use
		/// ParmsFlowTargetChange instead.
		/// </summary>
		public ParmsWorkspace[] flowTargetsToRemove = null;
		public ParmsFlowTargetChange[] flowTargets = null;
		public ParmsWorkspace defaultIncomingFlowTarget = null;
		public ParmsWorkspace defaultOutgoingFlowTarget = null;
		public ParmsWorkspace currentIncomingFlowTarget = null;
		public ParmsWorkspace currentOutgoingFlowTarget = null;
		public ParmsConfigurationChanges configurationChanges = null;
		public string exclusiveFileLockPatterns = null;
		public ParmsComponentHierarchyChange componentHierarchyChanges = null;
    }
}
