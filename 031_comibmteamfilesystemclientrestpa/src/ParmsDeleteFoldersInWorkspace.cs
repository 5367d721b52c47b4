/*
 * Names projects to delete under one sandbox path. The nullable deleteContent flag stays null when
 * unset, and the out-of-sync and sandbox-update wrappers travel with the request.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters {

[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsDeleteFoldersInWorkspace")]
public class ParmsDeleteFoldersInWorkspace : IValidatingParameterWrapper 
{
	public String sandboxPath;
	public String[] projectsToDelete;
	public Boolean? deleteContent;
	public ParmsOutOfSyncInstructions outOfSyncInstructions;
	public ParmsSandboxUpdateDilemmaHandler sandboxUpdateDilemmaHandler;
}
}
