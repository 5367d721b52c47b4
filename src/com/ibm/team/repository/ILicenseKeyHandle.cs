namespace com.ibm.team.repository {

	/// <summary>
	/// Reference to a LicenseKey item, implemented by LicenseKeyHandle (ids only) and by the full
	/// LicenseKey record, so a member of this type may hold either; the wire object names which
	/// through its type name.
	/// </summary>
	public interface ILicenseKeyHandle : ISimpleItemHandle
	{
	}
}
