/*
 * Names a load rule for a sandbox and a workspace component by file item id, literal contents or
 * file string, plus a filter array of component item ids.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters {

[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsLoadRule")]
public class ParmsLoadRule : IParameterWrapper 
{
	public string sandboxPath;
	public ParmsWorkspace workspace;
	public String componentItemId;
	public string loadRuleFileItemId;
	public string loadRuleFileContents;
	public string loadRuleFile;
	public string[] componentItemIdFilter;

}
}
