/*
 * Declares a COM-visible contract with a fixed GUID that, for a given repository, hands out its
 * current HTTP session and the ServiceInterfaceManager that caches the REST proxies built for that
 * repository.
 */
using System;
using System.Runtime.InteropServices;
using com.ibm.team.repository.common;
using com.ibm.team.repository.service.rest;
using com.ibm.team.repository.service.transport.http;
using com.ibm.team.repository.common.transport;
using com.ibm.team.foundation.core.web;
using com.ibm.team.repository.service.rest.internalimpl;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.calm.foundation.rest.dto;

namespace com.ibm.team.repository.service.rest
{
	[Guid("CB1AF8D5-B500-4ee4-8443-4DE6F2CB8D6D")]
	[ComVisible(true)]
	public interface IRestTransportService
	{
		RepositoryHttpSession GetCurrentSessionForRepository(ITeamRepository repository);
		ServiceInterfaceManager GetServiceInterfaceManagerForRepository(ITeamRepository repository);
	}
}
