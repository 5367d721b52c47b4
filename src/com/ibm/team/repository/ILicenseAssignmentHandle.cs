namespace com.ibm.team.repository {

	/// <summary>
	/// Reference to a LicenseAssignment item, implemented by LicenseAssignmentHandle (ids only) and
	/// by the full LicenseAssignment record, so a member of this type may hold either; the wire
	/// object names which through its type name.
	/// </summary>
	public interface ILicenseAssignmentHandle : ISimpleItemHandle
	{
	}
}
