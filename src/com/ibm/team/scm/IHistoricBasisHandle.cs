namespace com.ibm.team.scm {

	/// <summary>
	/// Reference to a HistoricBasis item, implemented by HistoricBasisHandle (ids only) and by the
	/// full HistoricBasis record, so a member of this type may hold either; the wire object names
	/// which through its type name.
	/// </summary>
	public interface IHistoricBasisHandle : com.ibm.team.repository.ISimpleItemHandle
	{
	}
}
