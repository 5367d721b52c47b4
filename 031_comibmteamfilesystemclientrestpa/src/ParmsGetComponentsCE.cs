/*
 * Asks for components by input id alone, with a nullable incoming flag.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters {

[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsGetComponentsCE")]
public class ParmsGetComponentsCE : IValidatingParameterWrapper 
{
	public String inputId;
	public Boolean? incoming;

}
}
