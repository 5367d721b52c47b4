/*
 * Groups one parent Baseline with an array of child Baselines. It extends the full simple item
 * type and, unlike its neighbours, declares no handle class or handle interface.
 */
namespace com.ibm.team.scm
{
    using System.Runtime.Serialization;
    
    [DataContract(Namespace="com.ibm.team.scm")]
    public class HierarchyBaseline : com.ibm.team.repository.SimpleItem
    {
        [DataMember(Name="parent", Order=1)]
        public Baseline Parent
        {
            get;
            set;
        }

        [DataMember(Name="children", Order=2)]
        public Baseline[] Children
        {
            get;
            set;
        }

    }

}
