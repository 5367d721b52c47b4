/*
 * Couples a display name with two objects, an item and a process area, both typed as the general
 * Item class.
 */
using System;
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.build.rest {
    [DataContract(Namespace = "com.ibm.team.build.rest")]
    public class BuildItemNamePairDTO : Virtual {
        #region "String fields"
        [DataMember(Name="name", Order=1)]
        public String /*String*/ Name { get; set; }
        #endregion

        #region "Handle fields"
        /// <summary>
        /// Item and ProcessArea share one type, so only the member name tells them apart.
        /// </summary>
        [DataMember(Name="item", Order=2)]
        public Item /*Item*/ Item { get; set; }

        [DataMember(Name="processArea", Order=3)]
        public Item /*Item*/ ProcessArea { get; set; }
        #endregion

    }
}
