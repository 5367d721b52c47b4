/*
 * Pairs a versionable state identifier with a full Versionable object. Unlike most types here it
 * has no base class, so only these two members are serialized.
 */
namespace com.ibm.team.scm
{
    using System.Runtime.Serialization;
    
    [DataContract(Namespace="com.ibm.team.scm")]
    public class CustomAttribute {
        [DataMember(Name="versionableStateId", Order=1)]
        public string VersionableStateId
        {
            get;
            set;
        }

        [DataMember(Name="versionableHandle", Order=2)]
        public Versionable VersionableHandle
        {
            get;
            set;
        }

    }

}
