namespace com.ibm.team.build {

	/// <summary>
	/// Reference to a CompilePackage item, implemented by CompilePackageHandle (ids only) and by
	/// the full CompilePackage record, so a member of this type may hold either; the wire object
	/// names which through its type name.
	/// </summary>
	public interface ICompilePackageHandle : com.ibm.team.repository.ISimpleItemHandle
	{
	}
}
