namespace com.ibm.team.repository {

	/// <summary>
	/// Reference to a JPIMapping item, implemented by JPIMappingHandle (ids only) and by the full
	/// JPIMapping record, so a member of this type may hold either; the wire object names which
	/// through its type name.
	/// </summary>
	public interface IJPIMappingHandle : IAuditableHandle
	{
	}
}
