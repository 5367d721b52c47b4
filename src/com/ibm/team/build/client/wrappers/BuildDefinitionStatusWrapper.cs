/*
 * Holds a build definition's name, UUID and last build status, and turns the status text into an
 * enum when it is constructed.
 */
using System;

namespace com.ibm.team.build.client.wrappers {
    public class BuildDefinitionStatusWrapper {


        public readonly string Name;
        public readonly BuildDefinitionStatus LastStatus;
        public readonly string BuildDefinitionUuid;

        public BuildDefinitionStatusWrapper(String name, String buildDefinitionUuid, String lastBuildStatus) {
            this.Name = name;
            this.BuildDefinitionUuid = buildDefinitionUuid;

            // Matching ignores case; null, empty or unknown text becomes INVALID.
            this.LastStatus = BuildDefinitionWrapper.GetStatusInEnum(lastBuildStatus);
        }
    }
}
