/*
 * Identifies a conflict by component and versionable item ids, adding kind and conflict-type
 * strings to the two ids that ParmsConflictedItemToResolve has.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters {

[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsConflictsToResolve")]
public class ParmsConflictsToResolve : IParameterWrapper 
{
	public String componentItemId;
	public string versionableItemId;
	public string kind;
	public String conflictType;
}
}
