/*
 * Identifies content by repository URL, item id and state id; the force flag is a plain Boolean
 * and defaults to false.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters {

[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsDeleteContent")]
public class ParmsDeleteContent : IValidatingParameterWrapper 
{
	public string repositoryUrl;
	public String itemId;
	public string stateId;
	public Boolean force;

}
}
