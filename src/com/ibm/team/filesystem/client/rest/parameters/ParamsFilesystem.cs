/*
 * Declares three REST parameter records, each tagged with a RestServiceName string equal to its
 * own namespace plus class name; they hold only public fields and no logic.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsAssociateFileInfo")]
    public class ParmsAssociateFileInfo : IValidatingParameterWrapper
    {
        public String repositoryUrl;
        public String projectAreaItemId;
        public String[] linkTypeIds;
    }

    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsGetAllStructuralChangesCE")]
    public class ParmsGetAllStructuralChangesCE : IValidatingParameterWrapper
    {
        public String inputId;
        /// <summary>
        /// Nullable, so an unset value (null) can be told apart from an explicit false.
        /// </summary>
        public Boolean? incoming;
        public ParmsResolveChangeSet settings;
    }

    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsExternalTool")]
    public class ParmsExternalTool : IValidatingParameterWrapper
    {
        public String externalTool;
        public String policy;
        public String filePatterns;
    }
}
