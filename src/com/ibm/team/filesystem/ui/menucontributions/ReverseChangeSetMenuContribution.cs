/*
 * Adds a Reverse menu item when every selected element is a change set that can be reversed, and
 * binds it to a handler built from the shared repository URL and the selected change sets. Each
 * change set is checked in turn, and the first one that fails a rule ends the method with no item.
 * So whenever the item is added, every slot of the array has been filled. A change set is rejected
 * if its repository differs from the first one, if it is seen in an incoming or baseline view, if
 * it is in a creation or current-baseline context, or if its owning workspace is a stream.
 */
using System.Collections.Generic;
using System.Windows.Automation;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.filesystem.ui.handlers;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.repository.client;
using com.ibm.team.scm.ui;
using com.ibm.team.filesystem.ui;
using com.ibm.team.foundation.core.wrappers;


namespace com.ibm.team.filesystem.ui.menucontributions
{
    public class ReverseChangeSetMenuContribution : MenuContribution
    {
    
        public ReverseChangeSetMenuContribution() 
        {
        }

        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            if (selection.SelectedElements == null || selection.SelectedElements.Length == 0)
            {
                return;
            }

            if (!selection.AreAllOfType(typeof(ChangeSetWrapper)))
            {
                return;
            }

            string repositoryURL = null;
            // Sized to the selection count and filled in selection order.
            ChangeSetWrapper[] changeSets = new ChangeSetWrapper[selection.Count];
            int index = 0;

            // all change sets must be from the same repository
            foreach (ChangeSetWrapper changeSet in selection.SelectedElements)
            {
                if (repositoryURL == null)
                {
                    repositoryURL = changeSet.RepositoryURL;
                }
                else
                {
                    // Strings compare by value here, so two wrappers with equal URL text pass.
                    if (repositoryURL != changeSet.RepositoryURL)
                    {
                        return;
                    }
                }

                if (changeSet.ViewHint == WrapperViewContext.INCOMING ||
                    changeSet.ViewHint == WrapperViewContext.BASELINE ||
                    changeSet.ContextHint == WrapperContext.CREATION ||
                    changeSet.ContextHint == WrapperContext.CURRENT_BASELINE)
                {
                    // we do not support Reverse for Change Sets that are
                    // included in the following situations:
                    // - in Incoming Changes View
                    // - included in a Baseline
                    // - During create activity wizard
                    // - included in a Baseline in the context of a Stream
                    return;
                }

                ComponentWrapper component = changeSet.ComponentWrapper;
                // A change set with no component, or a component with no workspace, skips the
                // stream check and is accepted.
                WorkspaceWrapper workspace = component == null ? null : component.WorkspaceWrapper;
                if (workspace != null && workspace.IsStream)
                {
                    // change sets in a stream can't be reversed
                    return;
                }

                changeSets[index++] = changeSet;
            }

            ContributedMenuItem item = new ContributedMenuItem();
            item.Header = FilesystemUILibraryResources.ReverseChangeSet_Menu;
            item.MenuGroup = MenuGroup.SECTION2;
            item.Relevance = 6;
            // repositoryURL is the value taken from the first change set, which every other one
            // matched.
            ReverseChangeSetHandler handler = new ReverseChangeSetHandler(selection.ParentView, repositoryURL, changeSets);
            item.Command = handler.Command;
            item.CommandBindings.Add(handler.Binding);

            // for accessibility testing
            AutomationProperties.SetAutomationId(item, "RtcNetFS_ReverseChangeSetMenu");

            result.Add(item);
        }
    }
}
