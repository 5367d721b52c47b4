/*
 * Wraps an array of BuildEngineStatusRecordDTO under engineStatusRecords. An absent member reads
 * back as null, not as an empty array.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.build.rest {
    [DataContract(Namespace = "com.ibm.team.build.rest")]
    public class BuildEngineStatusRecordsDTO : Virtual {
        [DataMember(Name="engineStatusRecords", Order=1)]
        public com.ibm.team.build.rest.BuildEngineStatusRecordDTO[]/*BuildEngineStatusRecordDTO[]*/ EngineStatusRecords { get; set; }
    }

}
