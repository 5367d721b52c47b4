/*
 * Carries a check-in request addressed by workspace, component and change-set item ids, with a
 * comment for a new change set and the versionable ids to check in.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters {

[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsCheckInVersionablesRequest")]
public class ParmsCheckInVersionablesRequest : IValidatingParameterWrapper 
{
	public ParmsWorkspace workspace;
	public String componentItemId;
	public String changeSetItemId;
	public String newChangeSetComment;
	public String[] versionablesToCheckIn;

}
}
