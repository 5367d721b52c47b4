/*
 * Gathers the inputs for a build request: the definition by name and by UUID, property edits, two
 * flags and the request item id.
 */
using System;
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.build.rest {
    [DataContract(Namespace = "com.ibm.team.build.rest")]
    public class BuildRequestParamsDTO : Virtual {
        #region "String fields"
        [DataMember(Name="definition", Order=1)]
        public String /*String*/ Definition { get; set; }

        [DataMember(Name="definitionUUID", Order=2)]
        public String /*String*/ DefinitionUUID { get; set; }

        /// <summary>
        /// Declared third, but Order 7 puts requestItemId last on the wire, after personalBuild.
        /// </summary>
        [DataMember(Name="requestItemId", Order=7)]
        public String /*String*/ RequestItemId { get; set; }
        #endregion

        [DataMember(Name="newOrModifiedProperties", Order=3)]
        public com.ibm.team.build.rest.BuildPropertyDTO[]/*BuildPropertyDTO[]*/ NewOrModifiedProperties { get; set; }

        /// <summary>
        /// Deleted properties and new or modified properties share one element type but are kept in
        /// separate arrays.
        /// </summary>
        [DataMember(Name="deletedProperties", Order=4)]
        public com.ibm.team.build.rest.BuildPropertyDTO[]/*BuildPropertyDTO[]*/ DeletedProperties { get; set; }

        #region "boolean fields"
        /// <summary>
        /// Both flags default to false when absent.
        /// </summary>
        [DataMember(Name="allowDuplicateRequests", Order=5)]
        public bool /*boolean*/ AllowDuplicateRequests { get; set; }

        [DataMember(Name="personalBuild", Order=6)]
        public bool /*boolean*/ PersonalBuild { get; set; }
        #endregion

    }
}
