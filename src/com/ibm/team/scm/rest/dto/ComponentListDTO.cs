/*
 * Wraps an array of ComponentDTO values under one items element and extends Virtual.
 */
namespace com.ibm.team.scm.rest.dto
{
    using System.Runtime.Serialization;
    
    [DataContract(Namespace="com.ibm.team.scm.rest.dto")]
    public class ComponentListDTO : com.ibm.team.repository.Virtual {
        [DataMember(Name="items", Order=1)]
        public ComponentDTO[] Items
        {
            get;
            set;
        }

    }

}
