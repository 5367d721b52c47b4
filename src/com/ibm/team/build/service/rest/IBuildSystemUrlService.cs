using System.Collections.Generic;
using com.ibm.team.repository.common.transport;
using com.ibm.team.foundation.dtos;
using com.ibm.team.build.rest;

namespace com.ibm.team.build.service.rest {
    /*Interface for creating Build System URL Service with Pre- and Post-IParameterWrapper containing any required attributes */
    public interface IBuildSystemUrlService : ITeamModelledRestService {
        /*Get the BuildResultContributions A Reference List*/
        [RestServiceNameAttribute("resource/itemOid/com.ibm.team.build.BuildResultContributions")]//service name
        BuildResultContributions getBuildResultContributions(BuildResultContributionParms parms);

        /*Get the BuildActivities*/
        [RestServiceNameAttribute("resource/itemOid/com.ibm.team.build.BuildActivities")]//service name
        BuildActivities getBuildActivities(BuildResultActivitiesParams parms);

        /*Get the BuildResult*/
        [RestServiceNameAttribute("resource/virtual/build/resultpresentation")]//service name
        BuildResultPresentationDTO getBuildResultPresentation(BuildResultPresentationParms resultUUID);

        //com.ibm.team.build.JUnitTestSuiteContribution/uuid
        [RestServiceNameAttribute("resource/itemOid/com.ibm.team.build.JUnitTestSuiteContribution")]//service name
        JUnitTestSuiteContribution getJUnitTestSuiteContribution(BuildResultJUnitContributionParams parms);

        /// <summary>
        /// itemOid paths fetch a stored item by type name; the UUID comes from the matching parms
        /// object.
        /// </summary>
        [RestServiceNameAttribute("resource/itemOid/com.ibm.team.build.JUnitTestClass")]//service name
        JUnitTestClass getJUnitTestClass(BuildResultJUnitTestClassParams parms);

        [RestServiceNameAttribute("resource/itemOid/com.ibm.team.build.CompileContribution")]//service name
        CompileContribution getCompileContribution(BuildResultCompileContributionParams parms);

        [RestServiceNameAttribute("resource/itemOid/com.ibm.team.build.CompilePackage")]//service name
        CompilePackage getCompilePackage(BuildResultCompilePackageParams parms);

        [RestServiceNameAttribute("resource/itemOid/com.ibm.team.build.BuildRequest")]//service name
        BuildRequest getBuildRequest(BuildRequestUUIDParms parms);

        /// <summary>
        /// Snapshots are read as SCM baseline sets, not build items.
        /// </summary>
        [RestServiceNameAttribute("resource/itemOid/com.ibm.team.scm.BaselineSet")]//service name
        com.ibm.team.scm.BaselineSet getBuildSnapshot(BuildSnapshotParms parms);

        //Return the definition for a given item ID
        [RestServiceNameAttribute("resource/virtual/build/definition")]//service name
        BuildDefinition getDefiniton(BuildDefintionParms defintionUUID);

        // BuildFolder/uuid
        [RestServiceNameAttribute("resource/virtual/build/folder")]//service name
        BuildFolder getBuildFolder(BuildFolderParms folderUUID);
    }
}
