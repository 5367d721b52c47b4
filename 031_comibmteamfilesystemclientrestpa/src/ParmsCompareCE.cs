/*
 * Names two contexts to compare, each a repository URL, item id and type, plus one component id.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters {

[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsCompareCE")]
public class ParmsCompareCE : IValidatingParameterWrapper 
{
	public ParmsContext context1;
	public ParmsContext context2;
	public String component;

}
}
