namespace com.ibm.team.process.common
{
    /// <summary>
    /// The event categories of the news the process service publishes.
    /// </summary>
    public class ProcessEventCategories
    {
        /// <summary>
        /// The categories of the news about changes to project areas, team areas and their
        /// process: areas created or deleted, the process specification or customization changed,
        /// the current iteration changed.
        /// </summary>
        public static readonly string[] CHANGE_EVENT_CATEGORIES =
        {
            "com.ibm.team.process.service.currentIterationChanged",
            "com.ibm.team.process.service.processCustomizationChanged",
            "com.ibm.team.process.service.projectAreaCreated",
            "com.ibm.team.process.service.projectAreaDeleted",
            "com.ibm.team.process.service.processSpecificationChanged",
            "com.ibm.team.process.service.teamAreaCreated",
            "com.ibm.team.process.service.teamAreaDeleted",
        };
    }
}
