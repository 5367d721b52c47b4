namespace com.ibm.team.build {

	/// <summary>
	/// Reference to a BuildSecrets item, implemented by BuildSecretsHandle (ids only) and by the
	/// full BuildSecrets record, so a member of this type may hold either; the wire object names
	/// which through its type name.
	/// </summary>
	public interface IBuildSecretsHandle : com.ibm.team.repository.ISimpleItemHandle
	{
	}
}
