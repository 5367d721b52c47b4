namespace com.ibm.team.filesystem.changeset.ui.menu.ChangeLog
{
    /// <summary>
    /// Enum representation of the Depth being saved for the Log
    /// </summary>
    public enum Depth
    {

        /// <summary>
        /// Dsiabled SaveLog action
        /// </summary>
        Disabled,

        /// <summary>
        /// Root action
        /// </summary>
        Root,

        /// <summary>
        /// Load the Flow Directions
        /// </summary>
        FlowDirections,

        /// <summary>
        /// Load the Components
        /// </summary>
        Components,

        /// <summary>
        /// Load the Baselines
        /// </summary>
        Baselines
    }
}
