namespace com.ibm.team.build {

	/// <summary>
	/// Reference to a BuildDefinition item, implemented by BuildDefinitionHandle (ids only) and by
	/// the full BuildDefinition record, so a member of this type may hold either; the wire object
	/// names which through its type name.
	/// </summary>
	public interface IBuildDefinitionHandle : com.ibm.team.repository.IAuditableHandle
	{
	}
}
