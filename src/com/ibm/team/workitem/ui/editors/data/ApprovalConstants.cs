/*
 * Names short string keys for approval fields, commands and users, plus the full identifier of the
 * pending approval state.
 */
namespace com.ibm.team.workitem.ui.editors.data
{
	public class ApprovalConstants
	{
		public const string ApprovalDescriptorId = "id";
		public const string ApprovalCommand = "cmd";
		public const string ApprovalParam = "param";
		public const string ApprovalType = "type";
		public const string ApprovalName = "name";
		public const string ApprovalDueDate = "dueDate";
		public const string ApprovalState = "state";
		public const string User = "user";
		public const string Approvers = "approvers";
		public const string PendingState = "com.ibm.team.workitem.approvalState.pending";
	}
}
