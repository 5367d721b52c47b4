/*
 * A member-less reference to a ProcessAttachment. It implements IProcessAttachmentHandle just as
 * the attachment itself does.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository;

namespace com.ibm.team.process
{
    [DataContract(Namespace = "com.ibm.team.process")]
    public class ProcessAttachmentHandle : com.ibm.team.repository.AuditableHandle, IProcessAttachmentHandle
    {
    }
}
