/*
 * Asks for baseline changes by input id and baseline item id, with a nullable incoming flag that
 * stays null unless set.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters {

[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsGetBaselineChangesCE")]
public class ParmsGetBaselineChangesCE : IValidatingParameterWrapper 
{
	public String inputId;
	public Boolean? incoming;
	public string baselineItemId;

}
}
