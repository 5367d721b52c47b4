/*
 * Value type linking a change history handle, the versionables moved, and a history graph node
 * identifier kept as a string.
 */
namespace com.ibm.team.scm
{
    using System.Runtime.Serialization;
    
    [DataContract(Namespace="com.ibm.team.scm")]
    public class CrossComponentLink : com.ibm.team.repository.dtos.Value {
        [DataMember(Name="era", Order=1)]
        public IChangeHistoryHandle Era
        {
            get;
            set;
        }

        /// <summary>
        /// Null when the element is absent; it is not replaced by an empty array.
        /// </summary>
        [DataMember(Name="itemsMoved", Order=2)]
        public IVersionableHandle[] ItemsMoved
        {
            get;
            set;
        }

        [DataMember(Name="historyGraphNode", Order=3)]
        public string HistoryGraphNode
        {
            get;
            set;
        }

    }

}
