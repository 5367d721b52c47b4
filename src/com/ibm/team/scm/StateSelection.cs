/*
 * Selects one state for one versionable item, with its parent and name as strings, an override
 * flag and a lock holder string. Configuration carries an array of these as its selections.
 */
namespace com.ibm.team.scm
{
    using System.Runtime.Serialization;
    
    [DataContract(Namespace="com.ibm.team.scm")]
    public class StateSelection : com.ibm.team.repository.dtos.Value {
        [DataMember(Name="item", Order=1)]
        public IVersionableHandle Item
        {
            get;
            set;
        }

        [DataMember(Name="state", Order=2)]
        public string State
        {
            get;
            set;
        }

        [DataMember(Name="parent", Order=3)]
        public string Parent
        {
            get;
            set;
        }

        [DataMember(Name="name", Order=4)]
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// The C# property name avoids the keyword, while the wire name stays override. Changing
        /// the Name value would change what peers see.
        /// </summary>
        [DataMember(Name="override", Order=5)]
        public bool Override
        {
            get;
            set;
        }

        [DataMember(Name="lockedBy", Order=6)]
        public string LockedBy
        {
            get;
            set;
        }

    }

}
