/*
 * Identifies one conflicted item by its component item id and versionable item id.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters {

[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsConflictedItemToResolve")]
public class ParmsConflictedItemToResolve : IParameterWrapper 
{
	public String componentItemId;
	public string versionableItemId;

}
}
