/*
 * Loads an array of file requests from one repository URL, with a context wrapper as path resolver
 * and a sandbox-update handler.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters {
[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsLoadFiles")]
public class ParmsLoadFiles : IValidatingParameterWrapper 
{
	public string repositoryUrl;
	public ParmsLoadFileRequest[] toLoad;
	public ParmsContext pathResolver;
	public ParmsSandboxUpdateDilemmaHandler sandboxUpdateDilemmaHandler;
}
}
