/*
 * Pairs one repository URL with an array of contributor item ids.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters {

[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsContributorList")]
public class ParmsContributorList : IValidatingParameterWrapper 
{
	public string repositoryUrl;
	public String[] contributorItemIds;

}
}
