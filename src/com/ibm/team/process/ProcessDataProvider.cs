/*
 * A simple item that names a process data provider by id and a version string. The version is
 * plain text, so this class does no version comparison.
 */
using System;
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.process
{
    [DataContract(Namespace = "com.ibm.team.process")]
    public class ProcessDataProvider : com.ibm.team.repository.SimpleItem, IProcessDataProviderHandle
    {
        [DataMember(Name = "providerId", Order = 1)]
        public string ProviderId { get; set; }
        
        [DataMember(Name = "version", Order = 2)]
        public string Version { get; set; }
        
    }
}
