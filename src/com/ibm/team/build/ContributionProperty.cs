/*
 * Holds a name and value pair with the same wire member names as ConfigurationProperty, but as a
 * separate class it has its own contract name.
 */
using System;
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.build {
    [DataContract(Namespace = "com.ibm.team.build")]
    public class ContributionProperty : Value {
        #region "String fields"
        [DataMember(Name="name", Order=1)]
        public String /*String*/ Name { get; set; }

        [DataMember(Name="value", Order=2)]
        public String /*String*/ Value { get; set; }
        #endregion

    }
}
