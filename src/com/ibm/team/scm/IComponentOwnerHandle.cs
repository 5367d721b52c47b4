namespace com.ibm.team.scm {

	/// <summary>
	/// Reference to a ComponentOwner item, implemented by ComponentOwnerHandle (ids only) and by
	/// the full ComponentOwner record, so a member of this type may hold either; the wire object
	/// names which through its type name.
	/// </summary>
	public interface IComponentOwnerHandle : com.ibm.team.repository.ISimpleItemHandle
	{
	}
}
