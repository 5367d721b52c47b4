/*
 * Describes one build activity for the rest layer: its identity, parent id, label, completion
 * flags and timing, all as primitive or string members.
 */
using System;
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.build.rest {
    [DataContract(Namespace = "com.ibm.team.build.rest")]
    public class BuildActivityDTO : Virtual {
        #region "String fields"
        [DataMember(Name="parentId", Order=1)]
        public String /*String*/ ParentId { get; set; }

        [DataMember(Name="label", Order=2)]
        public String /*String*/ Label { get; set; }

        [DataMember(Name="id", Order=4)]
        public String /*String*/ Id { get; set; }

        [DataMember(Name="buildResultItemId", Order=5)]
        public String /*String*/ BuildResultItemId { get; set; }
        #endregion

        #region "boolean fields"
        /// <summary>
        /// AutoComplete is declared among the booleans, but Order 3 puts it between label and id on
        /// the wire.
        /// </summary>
        [DataMember(Name="autoComplete", Order=3)]
        public bool /*boolean*/ AutoComplete { get; set; }

        [DataMember(Name="complete", Order=6)]
        public bool /*boolean*/ Complete { get; set; }
        #endregion

        #region "long fields"
        /// <summary>
        /// StartTime and TimeTaken are plain longs whose unit is not fixed here, and both read as 0
        /// when absent.
        /// </summary>
        [DataMember(Name="startTime", Order=7)]
        public long /*long*/ StartTime { get; set; }

        [DataMember(Name="timeTaken", Order=8)]
        public long /*long*/ TimeTaken { get; set; }
        #endregion

    }
}
