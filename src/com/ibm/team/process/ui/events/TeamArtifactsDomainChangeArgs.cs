using System;
using com.ibm.team.foundation.ui;

namespace com.ibm.team.process.ui.events
{
    /// <summary>
    /// Event args for changing which repository domain's artifacts are being displayed in the left pane.
    /// </summary>
    public class TeamArtifactsDomainChangeArgs : EventArgs
    {
        /// <summary>
        /// The items to display.
        /// </summary>
        public readonly TreeItems items;

        /// <summary>
        /// The display name of the domain.
        /// </summary>
        public String domainName;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="domainName"> display name of the domain </param>
        /// <param name="items"> items to display </param>
        public TeamArtifactsDomainChangeArgs(String domainName, TreeItems items)
        {
            this.domainName = domainName;
            this.items = items;
        }
    }
}
