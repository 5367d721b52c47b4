/*
 * Names a listener by key, with a non-nullable addListener flag that defaults to false when not
 * set.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters {

[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsCorruptionListener")]
public class ParmsCorruptionListener : IValidatingParameterWrapper 
{
	public String listenerKey;
	public Boolean addListener;

}
}
