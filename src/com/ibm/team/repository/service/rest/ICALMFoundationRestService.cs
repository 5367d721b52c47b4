/*
 * Declares a modelled REST service whose attribute string names a server-side interface. It
 * returns one picker description or all of them for the same parameter type, and it takes a cookie
 * string through setCookie.
 */
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.transport;
using com.ibm.team.foundation.core.operationrunner;
  
using com.ibm.team.calm.foundation.rest.dto;
using com.ibm.team.foundation.dtos;
using System.Xml.Schema;
 
using com.ibm.team.repository.service.@internal.dto;
using com.ibm.team.repository.service.rest.admin;
 


namespace com.ibm.team.repository.service.rest {
	[RestServiceNameAttribute("com.ibm.team.calm.foundation.server.internal.rest.ICALMFoundationRestService")]
	public interface ICALMFoundationRestService : ITeamModelledRestService
	{
		PickerDescriptionDTO getPickerDescription(ParmsGetCALMPickerDescription parms);

		PickerDescriptionDTO[] getAllPickerDescriptions(ParmsGetCALMPickerDescription parms);

		void setCookie( string cookie);

	}


 }
