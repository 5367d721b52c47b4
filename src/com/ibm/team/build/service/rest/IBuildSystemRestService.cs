/*
 * Declares calls that list definitions, engines, results, status records and queues, submit
 * requests and list uncategorized definitions. Most share one path; array results carry an
 * envelope naming their type and field, while getenginestatusrecords returns one DTO and
 * postrequests nothing.
 */
using com.ibm.team.repository.common.transport;
using com.ibm.team.foundation.dtos;
using com.ibm.team.foundation.dtos.wrappers.build;
using com.ibm.team.build.rest;

namespace com.ibm.team.build.service.rest {
	//interface to access all build related OpenAPIs independant of a build result
	public interface IBuildSystemRestService : ITeamModelledRestService {
		[RestServiceNameAttribute("resource/virtual/build")]//service name
		[CustomEnvelopeAttribute("{\"com.ibm.team.repository.typeName\":\"com.ibm.team.build.BuildDefinitionArray\",\"buildDefinitions\":", "}")]//enveloped name
		BuildDefinitionArray getdefinitions();

        /// <summary>
        /// uuid holds one or more definition ids, so one call can cover several definitions.
        /// </summary>
        [CustomEnvelopeAttribute("{\"com.ibm.team.repository.typeName\":\"com.ibm.team.build.rest.BuildDefinitionStatusRecordDTOArray\",\"statusRecords\":", "}")]
		[RestServiceNameAttribute("resource/virtual/build")]
		BuildDefinitionStatusRecordDTOArray getdefinitionstatusrecords(BuildDefinitionStatusRecordParm parm);

        [CustomEnvelopeAttribute("{\"com.ibm.team.repository.typeName\":\"com.ibm.team.build.BuildEngineArray\",\"buildEngines\":", "}")]
		[RestServiceNameAttribute("resource/virtual/build")]
		BuildEngineArray getengines();

		/// <summary>
		/// No envelope, matching its single-object return type.
		/// </summary>
		[RestServiceNameAttribute("resource/virtual/build")]
		BuildEngineStatusRecordsDTO getenginestatusrecords(BuildEngineStatusRecordsParm parm);

        [CustomEnvelopeAttribute("{\"com.ibm.team.repository.typeName\":\"com.ibm.team.build.BuildResultArray\",\"buildResults\":", "}")]
		[RestServiceNameAttribute("resource/virtual/build")]
		BuildResultArray getresults(BuildResultsParms parms);

        /// <summary>
        /// max is null unless set; uuid asks for several results at once.
        /// </summary>
        [CustomEnvelopeAttribute("{\"com.ibm.team.repository.typeName\":\"com.ibm.team.build.rest.BuildResultRecordDTOArray\",\"resultRecords\":", "}")]
		[RestServiceNameAttribute("resource/virtual/build")]
		BuildResultRecordDTOArray getresultrecords(BuildResultsRecordsParms parms);

		[RestServiceNameAttribute("resource/virtual/build")]
        [CustomEnvelopeAttribute("{\"com.ibm.team.repository.typeName\":\"com.ibm.team.build.rest.BuildResultRecordDTOArray\",\"resultRecords\":", "}")]
        BuildResultRecordDTOArray getqueue(BuildQueueParm parms);

        /// <summary>
        /// Overload of getqueue with the same path and envelope, picked by parameter type: one
        /// engine rather than one project area.
        /// </summary>
        [CustomEnvelopeAttribute("{\"com.ibm.team.repository.typeName\":\"com.ibm.team.build.rest.BuildResultRecordDTOArray\",\"resultRecords\":", "}")]
        [RestServiceNameAttribute("resource/virtual/build")]
        BuildResultRecordDTOArray getqueue(BuildActivityParm parms);

        [RestServiceNameAttribute("resource/virtual/build")]
        void postrequests(BuildRequestParms parms);

        /// <summary>
        /// Unlike getChildren in the contribution service, takes no folder id.
        /// </summary>
        [CustomEnvelopeAttribute("{\"com.ibm.team.repository.typeName\":\"com.ibm.team.build.BuildItemNamePairDTOArray\",\"children\":", "}")]
        [RestServiceNameAttribute("resource/virtual/build/folder/uncategorized")]
        BuildItemNamePairDTOArray getchildren(BuildDefinitionParms parm);
	}
}
