namespace com.ibm.team.scm {

	/// <summary>
	/// Reference to a Configuration item, implemented by ConfigurationHandle (ids only) and by the
	/// full Configuration record, so a member of this type may hold either; the wire object names
	/// which through its type name.
	/// </summary>
	public interface IConfigurationHandle : com.ibm.team.repository.ISimpleItemHandle
	{
	}
}
