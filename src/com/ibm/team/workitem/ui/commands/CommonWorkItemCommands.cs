/*
 * Defines three links-tab routed UI commands: add related link, add related artifacts, and remove
 * links. Each is created once in a static readonly field, with display text from the resource
 * library, a command name, and this class as owner, and exposed through a read-only static
 * property.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

using com.ibm.team.workitem.common;
using com.ibm.team.workitem.ui.resources;

namespace com.ibm.team.workitem.ui.commands
{
    public class CommonWorkItemCommands
    {
        #region Variables
        /// <summary>
        /// The command names equal the links-tab constants in WorkItemCommandNameConstants,
        /// including the lowercase first letter of "removeLinksTreeItem".
        /// </summary>
        static readonly RoutedUICommand addRelatedLink = new RoutedUICommand(WorkItemUILibraryResources.EditorLinksTab_AddRelatedLink, "AddRelated", typeof(CommonWorkItemCommands));
        static readonly RoutedUICommand addRelatedArtifacts = new RoutedUICommand(WorkItemUILibraryResources.EditorLinksTab_AddRelatedArtifacts, "AddRelatedArtifacts", typeof(CommonWorkItemCommands));
        static readonly RoutedUICommand removeLinksTreeItem = new RoutedUICommand(WorkItemUILibraryResources.EditorLinksTab_RemoveLinks, "removeLinksTreeItem", typeof(CommonWorkItemCommands));
        #endregion

        #region Public Methods
        /// <summary>
        /// Every call returns the same static instance, so bindings and controls that use this
        /// property refer to one command object.
        /// </summary>
        public static RoutedUICommand AddRelatedLink
        {
            get { return addRelatedLink; }
        }

        public static RoutedUICommand AddRelatedArtifacts
        {
            get { return addRelatedArtifacts; }
        }

        public static RoutedUICommand RemoveLinksTreeItem
        {
            get { return removeLinksTreeItem; }
        }
        #endregion
    }
}
