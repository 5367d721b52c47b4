/*
 * Defines the serialized shape of a component-owner item. There is an empty handle class that
 * carries only inherited handle data, and a full item class that adds an owner, a component, a
 * context string, a permission mode and properties. Both classes implement the same handle
 * interface, so a full item can be passed wherever a handle is expected.
 */
namespace com.ibm.team.scm
{
    using System.Runtime.Serialization;
    
    [DataContract(Namespace="com.ibm.team.scm")]
    public class ComponentOwnerHandle : com.ibm.team.repository.SimpleItemHandle, IComponentOwnerHandle 
    {       
    }
    
    [DataContract(Namespace="com.ibm.team.scm")]
    public class ComponentOwner : com.ibm.team.repository.SimpleItem, IComponentOwnerHandle
    {
        [DataMember(Name="owner", Order=1)]
        public com.ibm.team.repository.IAuditableHandle Owner
        {
            get;
            set;
        }

        [DataMember(Name="component", Order=2)]
        public IComponentHandle Component
        {
            get;
            set;
        }

        [DataMember(Name="customContext", Order=3)]
        public string CustomContext
        {
            get;
            set;
        }

        /// <summary>
        /// Sent as a raw integer, and no values are checked or mapped here.
        /// </summary>
        [DataMember(Name="readPermissionMode", Order=4)]
        public int ReadPermissionMode
        {
            get;
            set;
        }

        [DataMember(Name="properties", Order=5)]
        public Property[] Properties
        {
            get;
            set;
        }

    }

}
