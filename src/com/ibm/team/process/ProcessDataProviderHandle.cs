/*
 * A member-less reference to a ProcessDataProvider. Both classes implement
 * IProcessDataProviderHandle, so either fits that type.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.process
{
    [DataContract(Namespace = "com.ibm.team.process")]
    public class ProcessDataProviderHandle : com.ibm.team.repository.SimpleItemHandle, IProcessDataProviderHandle
    {
    }
}
