namespace com.ibm.team.plans.data
{
    /// <summary>
    /// TreeItem types for the Plans Tree
    /// </summary>
    public enum PlansTreeItemType
    {
        /// <summary>
        /// Values are also used as switch cases in PlansUtil; adding one means deciding its refresh
        /// and sort handling there.
        /// </summary>
        PLANS_FOLDER,
        MY_CURRENT_PLANS,
        CURRENT_PLANS,
        ALL_PLANS,
        RECENT_PLANS,
        DEV_LINE,
        ITERATION,
        PLAN
    }
}
