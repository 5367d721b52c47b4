/*
 * Names items of one component in one workspace to load at a sandbox path and relative load path.
 * Folder, file and symbolic-link item ids are kept in separate arrays.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters {

[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsLoadComponentVersionables")]
public class ParmsLoadComponentVersionables : IParameterWrapper 
{
	public string sandboxPath;
	public string relativeLoadPath;
	public ParmsWorkspace workspace;
	public String componentItemId;
	public string[] folderItemIds;
	public string[] fileItemIds;
	public string[] symbolicLinkItemIds;

}
}
