/*
 * Holds a single string giving the direction for conflicted configurations; ParmsCreateBaselines
 * carries one of these.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters {
[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsCreateBaselineDilemmaHandler")]
public class ParmsCreateBaselineDilemmaHandler : IParameterWrapper 
{
	public string conflictedConfigurationsDirection;

}
}
