/*
 * Identifies a seed item by repository URL, item type id and item id; ParmsComponentChange holds
 * one in its seed field.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters {

[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsComponentSeed")]
public class ParmsComponentSeed : IParameterWrapper 
{
	public string repositoryUrl;
	public String itemTypeId;
	public String itemId;

}
}
