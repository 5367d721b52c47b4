/*
 * Queries baselines by repository URL plus baseline ids, component or workspace. start and max are
 * nullable 64- and 32-bit integers that stay null when unset.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters {

[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsGetBaselines")]
public class ParmsGetBaselines : IValidatingParameterWrapper 
{
	public string repositoryUrl;
	public String[] baselineItemIds;
	public string componentItemId;
	public string workspaceItemId;
	public Int64? start;
	public Int32? max;

}
}
