namespace com.ibm.team.process {

	/// <summary>
	/// Reference to a ProcessDefinition item, implemented by ProcessDefinitionHandle (ids only) and
	/// by the full ProcessDefinition record, so a member of this type may hold either; the wire
	/// object names which through its type name.
	/// </summary>
	public interface IProcessDefinitionHandle : com.ibm.team.repository.IAuditableHandle
	{
	}
}
