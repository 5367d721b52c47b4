using System;
using System.Windows;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.wrappers;
using System.Windows.Controls;
using com.ibm.team.filesystem.ui.util;

namespace com.ibm.team.filesystem.ui.data
{
    /// <summary>
    /// Event args that are passed when a changeset is opened.
    /// </summary>
    public class OpenChangeSetEventArgs : EventArgs
    {
        /// <summary>
        /// The opened change set.
        /// </summary>
        /// <value>
        /// The change set.
        /// </value>
        public ChangeSetWrapper ChangeSet { get; private set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="OpenChangeSetEventArgs" /> class.
        /// </summary>
        /// <param name="changeSet">The change set.</param>
        public OpenChangeSetEventArgs(ChangeSetWrapper changeSet)
        {
            // The value is stored as given, with no null check, and the private setter means it
            // cannot change after construction, so every handler of the event sees the same change
            // set.
            ChangeSet = changeSet;
        }
    }
}
