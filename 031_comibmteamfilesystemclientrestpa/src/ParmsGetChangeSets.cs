/*
 * Fetches change sets by id from one repository URL, with resolve settings of the same type that
 * ParmsGetStructuralChangesCE uses.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters {

[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsGetChangeSets")]
public class ParmsGetChangeSets : IValidatingParameterWrapper 
{
	public String repositoryUrl;
	public String[] changeSetItemIds;
	public ParmsResolveChangeSet settings;

}
}
