/*
 * A REST-side value describing one change inside a change set. It holds an integer change type,
 * the item's type and id, before and after state ids, before and after paths and an optional diff
 * text. It sits in a separate contract namespace from the scm item types, so the two sets do not
 * collide on the wire.
 */
namespace com.ibm.team.scm.rest.dto
{
    using System.Runtime.Serialization;
    
    [DataContract(Namespace="com.ibm.team.scm.rest.dto")]
    public class ChangeDTO : com.ibm.team.repository.dtos.Value {
        /// <summary>
        /// Sent as a raw int, and no meaning is assigned to it here.
        /// </summary>
        [DataMember(Name="changeType", Order=1)]
        public int ChangeType
        {
            get;
            set;
        }

        [DataMember(Name="itemType", Order=2)]
        public string ItemType
        {
            get;
            set;
        }

        [DataMember(Name="itemId", Order=3)]
        public string ItemId
        {
            get;
            set;
        }

        [DataMember(Name="beforeStateId", Order=4)]
        public string BeforeStateId
        {
            get;
            set;
        }

        [DataMember(Name="afterStateId", Order=5)]
        public string AfterStateId
        {
            get;
            set;
        }

        [DataMember(Name="path", Order=6)]
        public string Path
        {
            get;
            set;
        }

        [DataMember(Name="afterPath", Order=7)]
        public string AfterPath
        {
            get;
            set;
        }

        [DataMember(Name="diff", Order=8)]
        public string Diff
        {
            get;
            set;
        }

    }

}
