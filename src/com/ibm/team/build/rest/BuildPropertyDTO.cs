/*
 * Describes one build property: its name, value, description, kind and three flags, written in
 * Order 1 to 7.
 */
using System;
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.build.rest {
    [DataContract(Namespace = "com.ibm.team.build.rest")]
    public class BuildPropertyDTO : Value {
        #region "String fields"
        [DataMember(Name="name", Order=1)]
        public String /*String*/ Name { get; set; }

        /// <summary>
        /// Value and Kind are free strings, and nothing here checks the value against the kind.
        /// </summary>
        [DataMember(Name="value", Order=2)]
        public String /*String*/ Value { get; set; }

        [DataMember(Name="description", Order=3)]
        public String /*String*/ Description { get; set; }

        [DataMember(Name="kind", Order=4)]
        public String /*String*/ Kind { get; set; }
        #endregion

        #region "boolean fields"
        /// <summary>
        /// The three flags are independent and all default to false when absent, so an omitted
        /// required flag reads as not required.
        /// </summary>
        [DataMember(Name="required", Order=5)]
        public bool /*boolean*/ Required { get; set; }

        [DataMember(Name="genericEditAllowed", Order=6)]
        public bool /*boolean*/ GenericEditAllowed { get; set; }

        [DataMember(Name="hidden", Order=7)]
        public bool /*boolean*/ Hidden { get; set; }
        #endregion

    }
}
