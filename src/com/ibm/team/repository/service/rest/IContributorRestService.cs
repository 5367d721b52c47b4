/*
 * Declares a modelled REST service for contributors: listing them from query parameters, fetching
 * the current contributor, and posting a contributor, which returns the resulting Contributor.
 * Every call takes a progress monitor.
 */
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.transport;
using com.ibm.team.repository.common.util;
using com.ibm.team.foundation.core.operationrunner;
  
using com.ibm.team.calm.foundation.rest.dto;
using com.ibm.team.foundation.dtos;
using System.Xml.Schema;
 


namespace com.ibm.team.repository.service.rest {
	[RestServiceNameAttribute("com.ibm.team.repository.common.internal.IContributorRestService")]
	public interface IContributorRestService : ITeamModelledRestService
	{
		Contributor[] getContributors(ParmsGetContributors parms, IProgressMonitor monitor);

		Contributor getCurrentContributor(IProgressMonitor monitor);

		Contributor postContributor(ParmsPostContributor parms, IProgressMonitor monitor);

	}


 }
