/*
 * Returns the outcome of checking a build request: a result string, any error codes and the
 * definition item id, all as strings.
 */
using System;
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.build.rest {
    [DataContract(Namespace = "com.ibm.team.build.rest")]
    public class BuildRequestCheckingResultDTO : Virtual {
        #region "String fields"
        [DataMember(Name="checkingResult", Order=1)]
        public String /*String*/ CheckingResult { get; set; }
        
        /// <summary>
        /// ErrorCodes is null when absent, so a reader needs to test for null as well as for length
        /// zero.
        /// </summary>
        [DataMember(Name="errorCodes", Order=2)]
        public String[]/*String[]*/ ErrorCodes { get; set; }
        
        [DataMember(Name="buildDefinitionItemId", Order=3)]
        public String /*String*/ BuildDefinitionItemId { get; set; }
        #endregion

    }

}
