/*
 * Describes one component change as a command string, component item id, name and seed;
 * ParmsConfigurationChanges carries an array of these.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters {

[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsComponentChange")]
public class ParmsComponentChange : IParameterWrapper 
{
	public string cmd;
	public String componentItemId;
	public string name;
	public ParmsComponentSeed seed;

}
}
