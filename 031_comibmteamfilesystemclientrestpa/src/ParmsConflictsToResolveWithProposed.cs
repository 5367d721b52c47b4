/*
 * Repeats the four fields of ParmsConflictsToResolve by copy, not by inheritance, and adds a new
 * parent folder item id and a new name.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters {

[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsConflictsToResolveWithProposed")]
public class ParmsConflictsToResolveWithProposed : IParameterWrapper 
{
	public String componentItemId;
	public string versionableItemId;
	public string kind;
	public String conflictType;
	public String newParentFolderItemId;
	public string newName;
}
}
