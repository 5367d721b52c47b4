using System;
using com.ibm.team.repository.common.transport;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.build.service.rest {
	//An interface containing the deleteBuildResult function for deleting a build result
    public interface IBuildResultDeleteService : ITeamModelledRestService {
        /// <summary>
        /// The result UUID is the only input; nothing is returned, so a failure can only surface
        /// through the transport.
        /// </summary>
        [RestServiceNameAttribute("resource/virtual/build/result")]//service name
        void deleteBuildResult(String resultUUID);//delete a build result
	}
}
