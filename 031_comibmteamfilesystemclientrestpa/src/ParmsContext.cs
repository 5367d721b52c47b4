/*
 * Points at one item by repository URL, item id and type string; ParmsCompareCE and ParmsLoadFiles
 * both use it.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters {

[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsContext")]
public class ParmsContext : IParameterWrapper 
{
	public string repositoryUrl;
	public String itemId;
	public string type;

}
}
