/*
 * Declares a REST service contract with two picker-description queries sharing one parameter type,
 * plus a method that accepts a cookie string.
 */
namespace com.ibm.team.workitem.common.rest.internalrest {
	using com.ibm.team.calm.foundation.rest.dto;
	using com.ibm.team.foundation.dtos;
	using com.ibm.team.repository.common.transport;
	
	    [RestServiceNameAttribute("com.ibm.team.calm.foundation.server.internal.rest.ICALMFoundationRestService")]
		public interface ICALMFoundationRestService : ITeamModelledRestService {
		PickerDescriptionDTO getPickerDescription(ParmsGetCALMPickerDescription parms);
		
		/// <summary>
		/// Takes the same parameter object as the single lookup, but returns an array of
		/// descriptions.
		/// </summary>
		PickerDescriptionDTO[] getAllPickerDescriptions(ParmsGetCALMPickerDescription parms);
		
		void setCookie(string cookie);
	}
}
