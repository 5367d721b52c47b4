/*
 * Identifies an item by its id together with the name and namespace of its item type.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters {

[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsItemHandle")]
public class ParmsItemHandle : IValidatingParameterWrapper 
{
	public string itemId;
	public String itemTypeName;
	public string itemTypeNamespace;

}
}
