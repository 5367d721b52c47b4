using com.ibm.team.workitem.ui.explorer.attributes;
using com.ibm.team.filesystem.client;

namespace com.ibm.team.scm.workitem.data
{
    /// <summary>
    /// Holder for preferences for delivering.
    /// </summary>
    public sealed class DeliverWorkItemPreferences
    {
        /// <summary>
        /// Holds boolean preference of whether to display popup with Work Items list when delivering
        /// a changeset without any associated work items.
        /// </summary>
        public readonly bool AskForWorkItems;

        /// <summary>
        /// Constructor for DeliverWorkItemPreferences.
        /// </summary>
        /// <param name="askForWorkItems">Holds preference of whether to display popup with Work Items list</param>
        public DeliverWorkItemPreferences(bool askForWorkItems)
        {
            // This is the only place the value is set; it cannot change after construction.
            AskForWorkItems = askForWorkItems;
        }
    }
}
