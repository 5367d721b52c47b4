/*
 * Carries a list of Item objects under items, which is null when the member is missing.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.build.rest {
    [DataContract(Namespace = "com.ibm.team.build.rest")]
    public class BuildItemsToMoveDTO : Virtual {

        [DataMember(Name="items", Order=1)]
        public Item[]/*Item[]*/ Items { get; set; }

    }
}
