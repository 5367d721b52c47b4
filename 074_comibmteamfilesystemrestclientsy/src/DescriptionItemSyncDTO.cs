/*
 * A single category and value pair of strings, collected into arrays by DescriptionSyncDTO.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.sync
{
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.sync")]
    public class DescriptionItemSyncDTO : com.ibm.team.repository.dtos.Value
    {
        [DataMember(Name = "category", Order = 1)]
        public string Category { get; set; }

        /// <summary>
        /// Inside this class the name Value refers to this property, so the base type must stay
        /// written in its fully qualified form.
        /// </summary>
        [DataMember(Name = "value", Order = 2)]
        public string Value { get; set; }
    }
}
