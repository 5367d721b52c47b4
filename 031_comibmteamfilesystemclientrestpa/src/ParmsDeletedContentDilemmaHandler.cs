/*
 * Holds one string giving the direction to take for deleted content.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters {

[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsDeletedContentDilemmaHandler")]
public class ParmsDeletedContentDilemmaHandler : IValidatingParameterWrapper 
{
	public String deletedContentDirection;

}
}
