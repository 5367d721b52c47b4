/*
 * Carries the arguments for both picker-description queries as public string fields, which stay
 * null unless the caller sets them.
 */
namespace com.ibm.team.workitem.common.rest.internalrest {
	using com.ibm.team.calm.foundation.rest.dto;
	using com.ibm.team.foundation.dtos;
	
	public class ParmsGetCALMPickerDescription : IParameterWrapper {
		public string projectAreaItemId;
		public string serviceDocumentUrl;
		public string itemLinkType;
		public string pickerType;
		public string oauth_token;
		public string request_token_secret;
		public string oauth_provider;
	}
}
