namespace com.ibm.team.build {

	/// <summary>
	/// Reference to a JUnitTestSuiteContribution item, implemented by
	/// JUnitTestSuiteContributionHandle (ids only) and by the full JUnitTestSuiteContribution
	/// record, so a member of this type may hold either; the wire object names which through its
	/// type name.
	/// </summary>
	public interface IJUnitTestSuiteContributionHandle : com.ibm.team.repository.ISimpleItemHandle
	{
	}
}
