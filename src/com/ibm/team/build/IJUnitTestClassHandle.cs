namespace com.ibm.team.build {

	/// <summary>
	/// Reference to a JUnitTestClass item, implemented by JUnitTestClassHandle (ids only) and by
	/// the full JUnitTestClass record, so a member of this type may hold either; the wire object
	/// names which through its type name.
	/// </summary>
	public interface IJUnitTestClassHandle : com.ibm.team.repository.ISimpleItemHandle
	{
	}
}
