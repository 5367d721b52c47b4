namespace com.ibm.team.workitem.ui.editors.data
{
    /// <summary>
    /// Kinds of rows in the approvals view: an approval, or one of its approvers.
    /// </summary>
    public enum ApprovalViewType
    {
        ApprovalHeader,
        User
    }
}
