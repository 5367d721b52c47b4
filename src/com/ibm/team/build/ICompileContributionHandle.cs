namespace com.ibm.team.build {

	/// <summary>
	/// Reference to a CompileContribution item, implemented by CompileContributionHandle (ids only)
	/// and by the full CompileContribution record, so a member of this type may hold either; the
	/// wire object names which through its type name.
	/// </summary>
	public interface ICompileContributionHandle : com.ibm.team.repository.ISimpleItemHandle
	{
	}
}
