/*
 * Declares the write calls for build results and folders: setting a result's state, tagging it,
 * and moving items into a folder or to uncategorized. None returns a value.
 */
using System;

using com.ibm.team.repository.common.transport;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.build.service.rest {
    /*Interface for creating Build Result Put Service with Pre- and Post-IParameterWrapper containing any required attributes */
    public interface IBuildResultPutService : ITeamModelledRestService {
        [RestServiceNameAttribute("resource/virtual/build/result", "buildstate")]
        void putBuildResult(String resultUUID, BuildStateParms parms);
        [RestServiceNameAttribute("resource/virtual/build/result")]
        void putBuildTag(String resultUUID, BuildTagParms parms);
        [RestServiceNameAttribute("resource/virtual/build/folder", "move")]
        void putBuildFolder(String resultUuid, BuildItemMoveParms parms);

        /// <summary>
        /// The whole path is one string and no folder id is passed; each BuildMoveItem builds its
        /// uri from its type name and item id.
        /// </summary>
        [RestServiceNameAttribute("resource/virtual/build/folder/uncategorized/move")]
        void putBuildFolderUncategorized (BuildItemMoveParms parms);
    }
}
