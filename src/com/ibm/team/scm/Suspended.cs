/*
 * Links a contributor handle to a change set handle as a stored item, with an empty handle class
 * that shares its interface. It has the same two members in the same order as Pending but is a
 * distinct contract type.
 */
namespace com.ibm.team.scm
{
    using System.Runtime.Serialization;
    
    [DataContract(Namespace="com.ibm.team.scm")]
    public class SuspendedHandle : com.ibm.team.repository.SimpleItemHandle, ISuspendedHandle 
    {       
    }
    
    [DataContract(Namespace="com.ibm.team.scm")]
    public class Suspended : com.ibm.team.repository.SimpleItem, ISuspendedHandle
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
