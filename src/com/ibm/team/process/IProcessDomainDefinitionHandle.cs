namespace com.ibm.team.process {

	/// <summary>
	/// Reference to a ProcessDomainDefinition item, implemented by ProcessDomainDefinitionHandle
	/// (ids only) and by the full ProcessDomainDefinition record, so a member of this type may hold
	/// either; the wire object names which through its type name.
	/// </summary>
	public interface IProcessDomainDefinitionHandle : com.ibm.team.repository.IAuditableHandle
	{
	}
}
