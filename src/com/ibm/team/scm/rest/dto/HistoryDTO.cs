/*
 * Carries a history for one workspace and component: the change sets as ChangeSetDTO values, plus
 * a path, an item type and an item id. Like ChangeSetDTO, it extends Virtual and embeds full
 * Workspace and Component objects.
 */
namespace com.ibm.team.scm.rest.dto
{
    using System.Runtime.Serialization;
    
    [DataContract(Namespace="com.ibm.team.scm.rest.dto")]
    public class HistoryDTO : com.ibm.team.repository.Virtual {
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

        /// <summary>
        /// Kept in the order received; no sorting happens here.
        /// </summary>
        [DataMember(Name="changeSets", Order=3)]
        public ChangeSetDTO[] ChangeSets
        {
            get;
            set;
        }

        [DataMember(Name="path", Order=4)]
        public string Path
        {
            get;
            set;
        }

        [DataMember(Name="itemType", Order=5)]
        public string ItemType
        {
            get;
            set;
        }

        [DataMember(Name="itemId", Order=6)]
        public string ItemId
        {
            get;
            set;
        }

    }

}
