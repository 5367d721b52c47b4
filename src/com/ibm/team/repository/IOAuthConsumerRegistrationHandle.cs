namespace com.ibm.team.repository {

	/// <summary>
	/// Reference to an OAuthConsumerRegistration item, implemented by
	/// OAuthConsumerRegistrationHandle (ids only) and by the full OAuthConsumerRegistration record,
	/// so a member of this type may hold either; the wire object names which through its type name.
	/// </summary>
	public interface IOAuthConsumerRegistrationHandle : ISimpleItemHandle
	{
	}
}
