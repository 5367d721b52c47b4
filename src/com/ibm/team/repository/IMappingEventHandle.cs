namespace com.ibm.team.repository {

	/// <summary>
	/// Reference to a MappingEvent item, implemented by MappingEventHandle (ids only) and by the
	/// full MappingEvent record, so a member of this type may hold either; the wire object names
	/// which through its type name.
	/// </summary>
	public interface IMappingEventHandle : ISimpleItemHandle
	{
	}
}
