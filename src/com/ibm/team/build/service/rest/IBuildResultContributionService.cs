/*
 * Declares the calls that read parts of a build result, or of a folder or definition, by item id.
 * Each call pairs a service path, usually followed by a method name, with two envelope strings
 * that open and close a JSON object holding a typeName equal to the return type and one array
 * field.
 */
using System;
using com.ibm.team.repository.common.transport;
using com.ibm.team.foundation.dtos;
using com.ibm.team.foundation.dtos.wrappers.build;

namespace com.ibm.team.build.service.rest {
    //interface to get all contributions from basic services
    public interface IBuildResultContributionService : ITeamModelledRestService {
        /// <summary>
        /// The first envelope string ends with the array field's key and the second closes the
        /// object, so prefix, array and suffix together form one JSON object.
        /// </summary>
        [RestServiceNameAttribute("resource/virtual/build/compile", "contributions")]//service name
        [CustomEnvelopeAttribute("{\"com.ibm.team.repository.typeName\":\"com.ibm.team.build.BuildCompileContributionDTOArray\",\"contributions\":", "}")]//enveloped name
		BuildCompileContributionDTOArray getContributions(String contributionUUID);

        [CustomEnvelopeAttribute("{\"com.ibm.team.repository.typeName\":\"com.ibm.team.build.BuildTestComponentDTOArray\",\"components\":", "}")]
        [RestServiceNameAttribute("resource/virtual/build/junit", "components")]
		BuildTestComponentDTOArray getComponents(String contributionUUID);

        /// <summary>
        /// Unlike the other calls here, no method name follows this path.
        /// </summary>
        [CustomEnvelopeAttribute("{\"com.ibm.team.repository.typeName\":\"com.ibm.team.build.BuildActivityDTOArray\",\"activities\":", "}")]
        [RestServiceNameAttribute("resource/virtual/build/activities")]
		BuildActivityDTOArray getActivities(String activitiesUUID);

        /// <summary>
        /// Takes a folder id and BuildDefinitionParms, whose project area id and two include flags
        /// stay false unless set.
        /// </summary>
        [RestServiceNameAttribute("resource/virtual/build/folder", "children")]
        [CustomEnvelopeAttribute("{\"com.ibm.team.repository.typeName\":\"com.ibm.team.build.BuildItemNamePairDTOArray\",\"children\":", "}")]
        BuildItemNamePairDTOArray getChildren(String buildFolderItemId, BuildDefinitionParms parms);

        /// <summary>
        /// Both ancestor calls reuse the children key and BuildItemNamePairDTOArray, so ancestors
        /// come back in the same shape as a folder listing.
        /// </summary>
        [RestServiceNameAttribute("resource/virtual/build/folder", "ancestors")]
        [CustomEnvelopeAttribute("{\"com.ibm.team.repository.typeName\":\"com.ibm.team.build.BuildItemNamePairDTOArray\",\"children\":", "}")]
        BuildItemNamePairDTOArray getBuildFolderAncestors(String buildFolderItemId);

        /// <summary>
        /// Same envelope as the folder ancestors; only the path and the kind of item id differ.
        /// </summary>
        [RestServiceNameAttribute("resource/virtual/build/definition", "ancestors")]
        [CustomEnvelopeAttribute("{\"com.ibm.team.repository.typeName\":\"com.ibm.team.build.BuildItemNamePairDTOArray\",\"children\":", "}")]
        BuildItemNamePairDTOArray getBuildDefinitionAncestors(String buildDefinitionItemId);
	}
}
