/*
 * Holds two instruction strings, one for flowing components and one for flowing to a non-default
 * target.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters {

[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsDeliverDilemmaHandler")]
public class ParmsDeliverDilemmaHandler : IParameterWrapper 
{
	public String flowComponents;
	public string flowToNonDefault;
}
}
