using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.repository.service.rest
{
    /// <summary>
    /// Parameters of the picker description requests of ICALMFoundationRestService; the OAuth
    /// fields are filled in when the request is repeated after a web sign-in.
    /// </summary>
    public class ParmsGetCALMPickerDescription : IParameterWrapper
    {
        public String projectAreaItemId;
        public String serviceDocumentUrl;
        public String itemLinkType;
        public String pickerType;
        public String oauth_token;
        public String request_token_secret;
        public String oauth_provider;
    }
}
