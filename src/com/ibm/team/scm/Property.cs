/*
 * A key and value string pair. Workspace and ComponentOwner hold arrays of these, and nothing here
 * prevents duplicate keys.
 */
namespace com.ibm.team.scm
{
    using System.Runtime.Serialization;
    
    [DataContract(Namespace="com.ibm.team.scm")]
    public class Property : com.ibm.team.repository.dtos.Value {
        [DataMember(Name="key", Order=1)]
        public string Key
        {
            get;
            set;
        }

        [DataMember(Name="value", Order=2)]
        public string Value
        {
            get;
            set;
        }

    }

}
