namespace com.ibm.team.repository {

	/// <summary>
	/// Reference to a LicenseType item, implemented by LicenseTypeHandle (ids only) and by the full
	/// LicenseType record, so a member of this type may hold either; the wire object names which
	/// through its type name.
	/// </summary>
	public interface ILicenseTypeHandle : ISimpleItemHandle
	{
	}
}
