/*
 * A project area handle derived from ProcessAreaHandle, so it can be used wherever that type is
 * expected.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.process
{
    [DataContract(Namespace = "com.ibm.team.process")]
    public class ProjectAreaHandle : ProcessAreaHandle, IProjectAreaHandle
    {
    }
}
