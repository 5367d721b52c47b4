/*
 * Asks for structural changes of one component by input id and component item id, with a nullable
 * incoming flag and resolve settings of the same type that ParmsGetChangeSets uses.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters {

[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsGetStructuralChangesCE")]
public class ParmsGetStructuralChangesCE : IValidatingParameterWrapper 
{
	public String inputId;
	public Boolean? incoming;
	public string componentItemId;
	public ParmsResolveChangeSet settings;

}
}
