using System;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.foundation.ui;

namespace com.ibm.team.filesystem.ui.portui {
    public class PortDisplayItem {
        /// <summary>
        /// The name of the PortDisplayItem.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The port wrapper represented by this display item.
        /// </summary>
        public PortWrapper Handle { get; private set; }

        /// <summary>
        /// The icon associated with this PortDisplayItem.
        /// </summary>
        public System.Uri Icon { get; private set; }
        
        /// <summary>
        /// The Contributor responsible for this port. 
        /// </summary>
        public string Contributor { get; private set; }

        /// <summary>
        /// Creates a new PortDisplayItem instance to represent the given PortWrapper
        /// object.
        /// </summary>
        /// <param name="portWrapper">The PortWrapper object for which to create
        /// a PortDisplayItem.</param>
        public PortDisplayItem(PortWrapper portWrapper) {
            // A null wrapper leaves every property null; this is how the placeholder row is built.
            if (portWrapper != null) {
                if (portWrapper.SourceChangeSet != null) {
                    // The change set comment is preferred over Description; null comments and
                    // authors become empty strings so the bindings show blanks.
                    Name = portWrapper.SourceChangeSet.ChangeSetComment ?? String.Empty;
                    Contributor = portWrapper.SourceChangeSet.AuthorContributorName ?? String.Empty;
                } else if (portWrapper.Description != null) {
                    Name = portWrapper.Description;
                    Contributor = String.Empty;
                }
                Handle = portWrapper;

                Icon = FilesystemImageCollection.GetImageUri("images\\compchange.gif");
            }
        }
    }
}
