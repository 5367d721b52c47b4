/*
 * Links a contributor handle to a change set handle as a stored item, with an empty handle class
 * alongside. Its members match those of Suspended, but the two are separate types with separate
 * handle interfaces.
 */
namespace com.ibm.team.scm
{
    using System.Runtime.Serialization;
    
    [DataContract(Namespace="com.ibm.team.scm")]
    public class PendingHandle : com.ibm.team.repository.SimpleItemHandle, IPendingHandle 
    {       
    }
    
    [DataContract(Namespace="com.ibm.team.scm")]
    public class Pending : com.ibm.team.repository.SimpleItem, IPendingHandle
    {
        [DataMember(Name="contributor", Order=1)]
        public com.ibm.team.repository.IContributorHandle Contributor
        {
            get;
            set;
        }

        [DataMember(Name="changeSet", Order=2)]
        public IChangeSetHandle ChangeSet
        {
            get;
            set;
        }

    }

}
