/*
 * Builds one menu item that opens the selected change sets in the change set explorer. The
 * selection must be all change set wrappers or all port wrappers. Ports are turned into change set
 * wrappers from their source change set data, and the change set ids become the command parameter.
 * A handler from GetMenuHandler supplies execute and can-execute for the ShowInChangeSetView
 * binding, and the item is disabled when the selection spans repositories. Subclasses override
 * PrepareMenuItem and GetMenuHandler to reuse this logic with other text, group and handler.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.filesystem.changeset.commands;
using com.ibm.team.filesystem.changeset.handler;
using com.ibm.team.filesystem.changeset.resources;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui;

namespace com.ibm.team.filesystem.changeset.ui.menucontribution
{
    public class OpenChangeSetMenuContribution : MenuContribution
    {
        protected readonly IChangeSetExplorerViewProvider changeSetExplorerPackage;

        public OpenChangeSetMenuContribution(IChangeSetExplorerViewProvider changeSetExplorerPackage)
        {
            this.changeSetExplorerPackage = changeSetExplorerPackage;
        }

        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            var item = GetContributedMenuItem(selection);
            if (item != null)
            {
                result.Add(item);
            }
        }

        public ContributedMenuItem GetContributedMenuItem(Selection selection)
        {
            var areAllElementsOfTypeChangeSet = false;
            var areAllElementsOfTypePortWrapper = false;

            // The change set check comes first; a mixed selection, such as one change set plus one
            // port, matches neither check and gets no item.
            if (selection.AreAllOfType(typeof (ChangeSetWrapper)))
            {
                areAllElementsOfTypeChangeSet = true;
            }
            else if (selection.AreAllOfType(typeof (PortWrapper)))
            {
                areAllElementsOfTypePortWrapper = true;
            }

            if (!areAllElementsOfTypeChangeSet && !areAllElementsOfTypePortWrapper)
                return null;

            var csWrappers = new List<ChangeSetWrapper>(selection.SelectedElements.Length);
            var csIds = new List<string>(selection.SelectedElements.Length);
            if (areAllElementsOfTypeChangeSet)
            {
                foreach (var o in selection.SelectedElements)
                {
                    var csWrapper = o as ChangeSetWrapper;
                    if (csWrapper != null)
                    {
                        // A change log entry or link anywhere in the selection suppresses the
                        // whole item rather than just skipping that element.
                        if(csWrapper.ViewHint == WrapperViewContext.ChangeLogEntry || csWrapper.ViewHint == WrapperViewContext.ChangeLogLink)
                            return null;
                        csWrappers.Add(csWrapper);
                        csIds.Add(csWrapper.ChangeSetId);
                    }
                }
            }
            else
            {
                foreach (var o in selection.SelectedElements)
                {
                    if (o is PortWrapper)
                    {
                        var pWrapper = o as PortWrapper;
                        ChangeSetSyncDTO csDTO = pWrapper.SourceChangeSet;

                        
                        // The repository and change set details come from the sync DTO, and the
                        // workspace and component come from the port; the wrapper gets the
                        // Changelog context.
                        var csWrapper = new ChangeSetWrapper(csDTO.RepositoryUrl, pWrapper.Workspace.ItemId, pWrapper.ComponentWrapper.ComponentId, pWrapper.ComponentWrapper.ComponentName,csDTO.ChangeSetItemId, csDTO.ChangeSetComment, csDTO.AuthorContributorItemId, 
                            csDTO.AuthorContributorName, csDTO.LastChangeFormattedDate,null,WrapperContext.Changelog,null);
                        csWrappers.Add(csWrapper);
                        csIds.Add(csWrapper.ChangeSetId);
                    }
                }
            }

            // The handler is built even when the item ends up disabled; its binding is attached
            // only when the item is enabled.
            var handler = GetMenuHandler(csWrappers.ToArray());
            
            var cmdBind = new CommandBinding(ChangeSetExplorerCommands.ShowInChangeSetView, handler.CmdExecuted, handler.CmdCanExecute);
            var menuItem = new ContributedMenuItem();
            this.PrepareMenuItem(menuItem);
            menuItem.Icon = SCMImageCollection.GetImage("chg_explorer.gif");

            if (ShouldEnableMenu(selection))
            {
                menuItem.CommandParameter = csIds.ToArray();
                menuItem.CommandBindings.Add(cmdBind);
                menuItem.Command = ChangeSetExplorerCommands.ShowInChangeSetView;
            }
            else
            {
                menuItem.IsEnabled = false;
            }

            return menuItem;
        }

      

        private static bool ShouldEnableMenu(Selection selection)
        {
            string repo = null;

            // The first non-null URL becomes the reference. URLs A, A, B fail on the third
            // element. A null URL on the first element leaves the reference unset, so the next
            // element supplies it.
            foreach (Wrapper wrapper in selection.SelectedElements)
            {
                if (repo == null)
                {
                    repo = wrapper.RepositoryURL;
                }
                else if (!repo.Equals(wrapper.RepositoryURL))
                {
                    return false;
                }
            }

            return true;
        }


        /// <summary>
        /// Overridable; the related change sets variant swaps in its own header, the work item
        /// links group and relevance 9.
        /// </summary>
        protected virtual void PrepareMenuItem(ContributedMenuItem menuItem)
        {
            menuItem.Header = ChangeSetExplorerResources.OpenInChangesetExplorer_Menu;
            menuItem.MenuGroup = MenuGroup.EclipseFS;
            menuItem.Relevance = 8;
        }

        protected virtual BaseHandler GetMenuHandler(ChangeSetWrapper[] csWrappers)
        {
            return new OpenChangeSetItemHandler(changeSetExplorerPackage, csWrappers);
        }
    }
}
