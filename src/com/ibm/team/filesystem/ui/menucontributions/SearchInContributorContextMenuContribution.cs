/*
 * Adds a workspace search entry to the context menu when every selected element is a contributor
 * wrapper, and wires it to the search view provider given at construction.
 */
namespace com.ibm.team.filesystem.ui.menucontributions
{
  using System.Collections.Generic;
using System.Windows.Controls;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.search;
using com.ibm.team.process.common;
using com.ibm.team.process.common.wrapper;
using com.ibm.team.scm.ui;
using com.ibm.team.filesystem.ui.handlers;
using com.ibm.team.filesystem.ui.searchdata;

  public class SearchInContributorContextMenuContribution : MenuContribution
  {
    private ISearchViewProvider searchViewProvider;

    public SearchInContributorContextMenuContribution(ISearchViewProvider searchViewProvider)
    {
      this.searchViewProvider = searchViewProvider;
    }

    override public void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
    {
      if (!selection.AreAllOfType(typeof(ContributorWrapper)))
        return;

      ContributedMenuItem item = new ContributedMenuItem();
      item.Header = FilesystemUIResources.SearchWorkspace_Menu;
      item.MenuGroup = MenuGroup.COMMON;
      item.Icon = SCMImageCollection.GetImage("workspace_obj.gif");
      item.Relevance = 100;
      // Several contributors still show the item, but disabled and without a command, because the
      // handler takes a single contributor.
      if (selection.Count != 1)
      {
        item.IsEnabled = false;
      }
      else
      {
        // The binding comes from a handler built for the one selected contributor and the injected
        // search view provider.
        SearchWorkspaceStreamInContextHandler handler = new SearchWorkspaceStreamInContextHandler(selection.SelectedElements[0] as ContributorWrapper, searchViewProvider);
        item.Command = SearchCommands.SearchWorkspaceStreams;
        item.CommandBindings.Add(handler.Binding);
      }
      result.Add(item);
    }
  }

}
