/*
 * Carries a change set for REST output. It embeds full Workspace and Component objects rather than
 * handles, along with its id and comment, author and adder as ContributorDTO values, two date
 * strings, reasons and the list of ChangeDTO entries. It extends Virtual rather than the value
 * base, and HistoryDTO holds arrays of it.
 */
namespace com.ibm.team.scm.rest.dto
{
    using System.Runtime.Serialization;
    
    [DataContract(Namespace="com.ibm.team.scm.rest.dto")]
    public class ChangeSetDTO : com.ibm.team.repository.Virtual {
        [DataMember(Name="workspace", Order=1)]
        public Workspace Workspace
        {
            get;
            set;
        }

        [DataMember(Name="component", Order=2)]
        public Component Component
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

        [DataMember(Name="comment", Order=4)]
        public string Comment
        {
            get;
            set;
        }

        [DataMember(Name="author", Order=5)]
        public ContributorDTO Author
        {
            get;
            set;
        }

        /// <summary>
        /// Both dates are strings, so the serializer never parses them.
        /// </summary>
        [DataMember(Name="dateModified", Order=6)]
        public string DateModified
        {
            get;
            set;
        }

        [DataMember(Name="addedBy", Order=7)]
        public ContributorDTO AddedBy
        {
            get;
            set;
        }

        [DataMember(Name="dateAdded", Order=8)]
        public string DateAdded
        {
            get;
            set;
        }

        [DataMember(Name="reasons", Order=9)]
        public ReasonDTO[] Reasons
        {
            get;
            set;
        }

        /// <summary>
        /// Left null rather than empty when the element is missing.
        /// </summary>
        [DataMember(Name="changes", Order=10)]
        public ChangeDTO[] Changes
        {
            get;
            set;
        }

    }

}
