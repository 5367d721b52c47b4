/*
 * Asks about one component by input id and component item id; the nullable incoming flag stays
 * null unless it is set.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters {

[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsGetChangedComponentCE")]
public class ParmsGetChangedComponentCE : IValidatingParameterWrapper 
{
	public String inputId;
	public Boolean? incoming;
	public string componentItemId;

}
}
