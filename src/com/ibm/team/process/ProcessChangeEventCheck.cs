/*
 * A simple item whose only own value is nextCheckTime, kept as an unparsed string.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.process
{
    [DataContract(Namespace = "com.ibm.team.process")]
    public class ProcessChangeEventCheck : com.ibm.team.repository.SimpleItem, IProcessChangeEventCheckHandle
    {
        [DataMember(Name = "nextCheckTime", Order = 1)]
        public string NextCheckTime { get; set; }
        
    }
}
