/*
 * Holds what a build request needs for one build definition: the definition wrapper, with its
 * repository URL and Id exposed read-only, plus a personal-build flag and lists of new or modified
 * and removed properties, all settable after construction.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.build.client;
using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.resources;

namespace com.ibm.team.build.menucontributions
{
    class BuildReqDataWrapper
    {
        public BuildDefinitionWrapper Wrapper { get; set; }

        public String RepoURL
        {
            get
            {
                return Wrapper.RepositoryURL;
            }
        }
        public String DefintionID
        {
            get
            {
                return Wrapper.Id;
            }
        }

        public Boolean PersonalBuild { get; set; }
        public List<BuildPropertyData> NewModifiedProperties { get; set; }
        public List<BuildPropertyData> RemovedProperties { get; set; }

        public BuildReqDataWrapper(BuildDefinitionWrapper wrapper)
        {
            Wrapper = wrapper;
        }


    }
}
