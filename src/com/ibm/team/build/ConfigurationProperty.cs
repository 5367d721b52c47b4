/*
 * Holds a name and value string pair, written as name then value. Both stay null when missing from
 * input, and duplicate names are not checked here.
 */
using System;
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.build {
    [DataContract(Namespace = "com.ibm.team.build")]
    public class ConfigurationProperty : Value {
        #region "String fields"
        [DataMember(Name="name", Order=1)]
        public String /*String*/ Name { get; set; }

        [DataMember(Name="value", Order=2)]
        public String /*String*/ Value { get; set; }
        #endregion

    }
}
