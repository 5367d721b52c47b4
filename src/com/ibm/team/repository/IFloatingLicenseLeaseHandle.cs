namespace com.ibm.team.repository {

	/// <summary>
	/// Reference to a FloatingLicenseLease item, implemented by FloatingLicenseLeaseHandle (ids
	/// only) and by the full FloatingLicenseLease record, so a member of this type may hold either;
	/// the wire object names which through its type name.
	/// </summary>
	public interface IFloatingLicenseLeaseHandle : ISimpleItemHandle
	{
	}
}
