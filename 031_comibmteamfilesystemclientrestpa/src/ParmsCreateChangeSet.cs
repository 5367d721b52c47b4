/*
 * Asks for a change set in one workspace and component, with a comment and a nullable current flag
 * that stays null unless it is set.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters {

[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsCreateChangeSet")]
public class ParmsCreateChangeSet : IValidatingParameterWrapper 
{
	public ParmsWorkspace workspace;
	public String componentItemId;
	public Boolean? current;
	public string comment;

}
}
