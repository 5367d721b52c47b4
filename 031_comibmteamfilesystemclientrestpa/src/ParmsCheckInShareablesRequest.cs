/*
 * Carries a check-in request naming a change set, a comment for a new change set, a sandbox path
 * and the resource paths to check in.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters {

[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsCheckInShareablesRequest")]
public class ParmsCheckInShareablesRequest : IValidatingParameterWrapper 
{
	public ParmsChangeSet changeSet;
	public String newChangeSetComment;
	public string sandboxPath;
	public String[] resourcesToCheckIn;
}
}
