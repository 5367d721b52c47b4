namespace com.ibm.team.scm {

	/// <summary>
	/// Reference to a ComponentEntry item, implemented by ComponentEntryHandle (ids only) and by
	/// the full ComponentEntry record, so a member of this type may hold either; the wire object
	/// names which through its type name.
	/// </summary>
	public interface IComponentEntryHandle : com.ibm.team.repository.ISimpleItemHandle
	{
	}
}
