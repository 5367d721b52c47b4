/*
 * Holds three plain settings, two bools and an int count, which default to false, 0 and false.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsSyncViewFilters")]
    public class ParmsSyncViewFilters : IValidatingParameterWrapper
    {
		public bool showAllBaselines = false;
		public int maxNumberChangesShownInChangeSet = 0;
		public bool allFlowTargets = false;
    }
}
