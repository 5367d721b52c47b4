namespace com.ibm.team.workitem.ui.editors.data
{
	/// <summary>
	/// The commands of the approval changes saved with a work item; the names are the "cmd" values
	/// the server reads.
	/// </summary>
	public enum ApprovalSaveCommands
	{
		createApproval,
		updateApproval,
		removeApproval,
		updateApprover,
		removeApprover
	}
}
