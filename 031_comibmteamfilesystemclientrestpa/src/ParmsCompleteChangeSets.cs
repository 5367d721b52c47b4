/*
 * Targets one workspace and lists the change-set item ids within it to complete.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters {

[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsCompleteChangeSets")]
public class ParmsCompleteChangeSets : IValidatingParameterWrapper 
{
	public ParmsWorkspace workspace;
	public String[] changeSetItemIds;

}
}
