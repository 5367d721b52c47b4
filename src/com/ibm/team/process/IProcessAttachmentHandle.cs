namespace com.ibm.team.process {

	/// <summary>
	/// Reference to a ProcessAttachment item, implemented by ProcessAttachmentHandle (ids only) and
	/// by the full ProcessAttachment record, so a member of this type may hold either; the wire
	/// object names which through its type name.
	/// </summary>
	public interface IProcessAttachmentHandle : com.ibm.team.repository.IAuditableHandle
	{
	}
}
