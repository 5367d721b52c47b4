namespace com.ibm.team.repository {

	/// <summary>
	/// Reference to a FloatingLicensePolicy item, implemented by FloatingLicensePolicyHandle (ids
	/// only) and by the full FloatingLicensePolicy record, so a member of this type may hold
	/// either; the wire object names which through its type name.
	/// </summary>
	public interface IFloatingLicensePolicyHandle : ISimpleItemHandle
	{
	}
}
