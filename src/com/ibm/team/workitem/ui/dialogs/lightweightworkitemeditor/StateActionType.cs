namespace com.ibm.team.workitem.ui.dialogs.lightweightworkitemeditor
{
    /// <summary>
    /// Whether an entry of the state list is a state or a workflow action.
    /// </summary>
    public enum StateActionType
    {
        STATE,
        ACTION
    }
}
