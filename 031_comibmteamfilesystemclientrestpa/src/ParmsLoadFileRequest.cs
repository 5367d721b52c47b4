/*
 * Describes one file to load by sandbox and file path, plus component item id, versionable item
 * id, state id and type; ParmsLoadFiles sends an array of these.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters {

[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsLoadFileRequest")]
public class ParmsLoadFileRequest : IParameterWrapper 
{
	public string sandboxPath;
	public string filePath;
	public string componentItemId;
	public string versionableItemId;
	public string versionableItemStateId;
	public String versionableItemType;

}
}
