/*
 * Names whole components by item id to go from a source workspace to a target workspace;
 * ParmsDeliver holds an array of these.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters {

[RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsDeliverComponents")]
public class ParmsDeliverComponents : IParameterWrapper 
{
	public ParmsWorkspace sourceWorkspace;
	public ParmsWorkspace targetWorkspace;
	public String[] componentItemIds;

}
}
