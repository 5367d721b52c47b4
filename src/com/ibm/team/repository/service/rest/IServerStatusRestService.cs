/*
 * Declares a modelled REST service for server status in which every call takes a progress monitor.
 * It lists components alone, with service configuration or with status, checks one service by
 * interface name or several by name, checks the database, and reads active-service and server
 * information. The single-name check returns one StatusDTO, and the multi-name post returns an
 * array.
 */
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.transport;
using com.ibm.team.foundation.core.operationrunner;
  
using com.ibm.team.calm.foundation.rest.dto;
using com.ibm.team.foundation.dtos;
using System.Xml.Schema;
 
using com.ibm.team.repository.service.@internal.dto;
 


namespace com.ibm.team.repository.service.rest {
	[RestServiceNameAttribute("com.ibm.team.repository.service.internal.IServerStatusRestService")]
	public interface IServerStatusRestService : ITeamModelledRestService
	{
		ComponentDTO [] getComponents(IProgressMonitor monitor);

		ComponentConfigDTO [] getComponentsWithServiceConfig(IProgressMonitor monitor);

		StatusDTO getServiceStatus(ParamsSingleInterfaceName interfaceName, IProgressMonitor monitor);

		StatusDTO getDatabaseStatus(IProgressMonitor monitor);

		ActiveServiceInfoDTO getActiveServiceInfo(IProgressMonitor monitor);

		StatusDTO [] postStatusForServices(ParamsServiceNames services, IProgressMonitor monitor);

		ServerInfoDTO getServerInfo(IProgressMonitor monitor);

		ComponentStatusDTO [] getComponentsAndStatus(IProgressMonitor monitor);

	}


 }
