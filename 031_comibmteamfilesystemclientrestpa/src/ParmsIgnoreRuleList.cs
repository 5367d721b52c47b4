/*
 * Attaches an array of ignore rules to one workspace, and each rule carries its own sandbox root.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters {
[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsIgnoreRuleList")]
public class ParmsIgnoreRuleList : IValidatingParameterWrapper 
{
	public ParmsWorkspace workspace;
	public ParmsJazzIgnoreRule[] rules;

}
}
