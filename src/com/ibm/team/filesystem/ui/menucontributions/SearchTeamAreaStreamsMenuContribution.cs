/*
 * Offers a Search Streams item in the Open group when every selected element is a team area. The
 * item is added in that case, but it is wired to a command only when exactly one team area is
 * selected. For that single area, a handler built from the area and the injected search view
 * provider supplies the binding for the shared SearchStreams command.
 */
using com.ibm.team.filesystem.ui.handlers;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.filesystem.ui.searchdata;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.search;
using com.ibm.team.process.common.wrapper;
using com.ibm.team.scm.ui;
using System.Collections.Generic;
using System.Windows.Controls;

namespace com.ibm.team.filesystem.ui.menucontributions
{
    public class SearchTeamAreaStreamsMenuContribution : MenuContribution
    {
        private ISearchViewProvider searchViewProvider;

        public SearchTeamAreaStreamsMenuContribution(ISearchViewProvider searchViewProvider)
        {
            this.searchViewProvider = searchViewProvider;
        }

        override public void CreateMenuItems(Selection selection, System.Collections.Generic.ICollection<ContributedMenuItem> result)
        {
            if (!selection.AreAllOfType(typeof(TeamAreaWrapper))) return;

            ContributedMenuItem searchStreams = new ContributedMenuItem();
            searchStreams.Header = FilesystemUIResources.SearchStreams;
            searchStreams.MenuGroup = MenuGroup.Open;
            searchStreams.Icon = SCMImageCollection.GetImage("stream_obj.gif");
            searchStreams.Relevance = 100;

            // With several team areas selected the item still appears but disabled: two areas give
            // a greyed entry with no command.
            if (selection.Count != 1)
            {
                searchStreams.IsEnabled = false;
            }
            else
            {
                // The as-cast gives the team area already checked above. The handler's binding
                // links execution of the shared SearchStreams command to this one area.
                SearchWorkspaceStreamInContextHandler swsic = new SearchWorkspaceStreamInContextHandler(selection.SelectedElements[0] as TeamAreaWrapper, searchViewProvider);
                searchStreams.Command = SearchCommands.SearchStreams;
                searchStreams.CommandBindings.Add(swsic.Binding);
            }

            result.Add(searchStreams);
        }
    }
}
