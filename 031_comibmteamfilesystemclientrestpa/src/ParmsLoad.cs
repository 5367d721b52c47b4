/*
 * Describes a load by component versionables, single versionables or a load rule. It also carries
 * a nullable deleteRemovedShares flag and a sandbox-update handler.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters {

[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsLoad")]
public class ParmsLoad : IValidatingParameterWrapper 
{
	public ParmsLoadComponentVersionables[] componentVersionablesToLoad;
	public ParmsLoadVersionable[] versionablesToLoad;
	public ParmsLoadRule loadRule;
	public Boolean? deleteRemovedShares;
	public ParmsSandboxUpdateDilemmaHandler sandboxUpdateDilemmaHandler;
}
}
