using System;
using com.ibm.team.repository.common.transport;
using com.ibm.team.foundation.dtos;
using com.ibm.team.build.rest;

namespace com.ibm.team.build.service.rest {
    /*Interface for creating Build RequestCheckingResult Service with Pre- and Post-IParameterWrapper containing any required attributes */
    public interface IBuildRequestCheckService : ITeamModelledRestService {
        /*Get the RequestCheckingResult*/
        [RestServiceNameAttribute("resource/virtual/build/definition", "requestcheck")]
        BuildRequestCheckingResultDTO getRequestCheck(String resultUUID);
    }
}
