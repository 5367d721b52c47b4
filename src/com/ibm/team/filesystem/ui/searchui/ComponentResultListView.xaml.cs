/*
 * Search-result panel that lists components sorted by name and offers contributed context-menu
 * actions on the selection. LoadResults binds an empty collection and starts a fetch only when the
 * input's Description equals ID. The fetch runs the input's Compute through an OperationRunner
 * with a progress dialog. WorkerCompleted then copies the input's SearchEntries into the bound
 * collection, selects the first row and stamps the refresh time. On cancel or error it returns the
 * search view to its initial page instead.
 */
using System;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Collections.Generic;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.ui.search;
using com.ibm.team.foundation.ui.search.data;
using com.ibm.team.filesystem.ui.searchdata;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.scm.rich.rest.dto;


namespace com.ibm.team.filesystem.ui.searchui
{
    /// <summary>
    /// Interaction logic for ComponentResultListView.xaml
    /// </summary>
    public partial class ComponentResultListView : SearchResultUserControl
    {
        /// <summary>
        /// Compared with ISearchInput.Description to decide whether LoadResults fetches. It is also
        /// passed as the progress dialog's id.
        /// </summary>
        public static string ID = "Component";
        private SearchView searchView;

        public ComponentResultListView(SearchView searchView)
        {
            InitializeComponent();
            this.searchView = searchView;

            // Any existing sort is replaced, so rows are shown in ascending Name order whatever
            // order they are added in.
            componentListView.Items.SortDescriptions.Clear();
            SortDescription sd = new SortDescription("Name", System.ComponentModel.ListSortDirection.Ascending);
            componentListView.Items.SortDescriptions.Add(sd);
        }

        private void OnContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // The event is marked handled first so WPF does not open the element's own menu. This
            // handler builds and opens its own menu instead.
            e.Handled = true;

            FrameworkElement fe = sender as FrameworkElement;
            if (fe == null) return;

            // A menu is offered only when one or two rows are selected.
            if (componentListView.SelectedItems.Count <= 0 || componentListView.SelectedItems.Count > 2)
                return;

            ComponentViewObject entry = (ComponentViewObject)componentListView.SelectedItems[0];
            if (entry == null) return;

            Selection selectedWrapper;
            Selection wsWrapper;
            GetWrappers(out selectedWrapper, out wsWrapper);

            ContextMenu menu = new ContextMenu();

            // Contributions are looked up from the component wrappers, but the menu items are
            // built against the selection of view objects.
            ContributedMenuItem[] dynamicItems = ContextMenuHelper.GetContextMenuItemContributions(wsWrapper);
            ContextMenuHelper.ContributeItemsToContextMenu(selectedWrapper, dynamicItems, menu);

            // When no contribution applies, no menu is shown.
            if (menu.Items == null || menu.Items.Count <= 0) return;

            menu.IsEnabled = true;
            menu.IsOpen = true;
            fe.ContextMenu = menu;
        }

        /// <summary>
        /// Builds two selections over the selected rows. One holds the ComponentViewObject items.
        /// The other holds ComponentWrapper objects, made only for items whose DTO is an
        /// ScmComponent, so the two selections can differ in length. Both stay null when nothing is
        /// selected.
        /// </summary>
        private void GetWrappers(out Selection selectedWrapper, out Selection wsWrapper)
        {
            selectedWrapper = null;
            wsWrapper = null;

            if (componentListView.SelectedItems.Count <= 0) return;

            List<Wrapper> wrappers = new List<Wrapper>(componentListView.SelectedItems.Count);
            List<ComponentViewObject> wsSelectedItems = new List<ComponentViewObject>(componentListView.SelectedItems.Count);
            foreach (object obj in componentListView.SelectedItems)
            {
                ComponentViewObject wsSelectedItem = obj as ComponentViewObject;
                if (wsSelectedItem != null)
                {
                    wsSelectedItems.Add(wsSelectedItem);

                    ScmComponent scmComponent = wsSelectedItem.DTO as ScmComponent;
                    if (scmComponent != null)
                    {
                        Wrapper w = new ComponentWrapper(wsSelectedItem.RepositoryURL, scmComponent.ItemId, scmComponent.Name, scmComponent);
                        wrappers.Add(w);
                    }
                }
            }
            selectedWrapper = Selection.Create<ComponentViewObject>(this, wsSelectedItems);
            wsWrapper = Selection.Create(this, wrappers);
        }

        public override void LoadResults(ISearchInput input)
        {
            // A fresh empty collection is bound on every call. A non-matching input therefore
            // leaves the list empty. WorkerCompleted fills whichever collection is bound when it
            // finishes.
            this.componentListView.DataContext = new ObservableCollection<ComponentViewObject>();

            if (input.Description.Equals(ID))
            {
                // The wait cursor is set only for a fetch; WorkerCompleted resets it.
                this.searchView.Cursor = System.Windows.Input.Cursors.Wait;
                FetchAndLoadResults(input);
            }
        }

        public override void Dispose()
        {
            this.componentListView.DataContext = null;
            base.Dispose();
        }
        private void FetchAndLoadResults(ISearchInput input)
        {
            // The timestamp is cleared for the fetch and set again only when the fetch succeeds.
            this.searchView.ClearRefreshTimeStamp();

            this.searchView.SetLabelContent(FilesystemUIResources.SearchComponentsCaption);

            IProgressViewer viewer = new ProgressMonitorDialog(this.searchView, ID);
            OperationRunner<ISearchInput, object> runner = new OperationRunner<ISearchInput, object>(viewer);

            OperationRunner<ISearchInput, object>.RunWithProgress work = new OperationRunner<ISearchInput, object>.RunWithProgress(WorkerRun);
            OperationRunner<ISearchInput, object>.RunCompleted completed = new OperationRunner<ISearchInput, object>.RunCompleted(WorkerCompleted);

            runner.Run(work, input, completed);
        }

        private object WorkerRun(ISearchInput arg, IProgressMonitor monitor)
        {
            // The work happens in the input's own Compute. WorkerCompleted later reads the input's
            // SearchEntries, so nothing is returned here.
            arg.Compute(monitor);
            return null;
        }

        private void WorkerCompleted(ISearchInput input, object result, bool isCancelled, Exception error)
        {
            try
            {
                // Cancel and error both leave the list empty and show the initial page. An error
                // is first reported through ExceptionHandler.
                if (isCancelled)
                {
                    this.searchView.SetInitialPage();
                    return;
                }

                if (error != null)
                {
                    ExceptionHandler.Handle(FilesystemUIResources.FetchingComponents, FilesystemUIResources.ProblemFetchingComponents, error);
                    this.searchView.SetInitialPage();
                    return;
                }

                ObservableCollection<ComponentViewObject> entryList = this.componentListView.DataContext as ObservableCollection<ComponentViewObject>;
                // CheckAccess confirms the calling thread owns the list view before the bound
                // collection is changed. Otherwise the rows are left as they are, but the
                // timestamp and selection steps below still run.
                if (entryList != null && this.componentListView.CheckAccess())
                {
                    entryList.Clear();
                    foreach (ISearchResultObject so in input.SearchEntries)
                    {
                        entryList.Add(so as ComponentViewObject);
                    }
                }

                this.searchView.UpdateRefreshTimeStamp(base.CurrentTime);

                // Selects the first row of the Name-sorted view.
                this.componentListView.SetValue(Selector.SelectedIndexProperty, 0);
            }
            finally
            {
                // The cursor reset runs on every path, including cancel, error and thrown
                // exceptions.
                this.searchView.Cursor = null;
            }
        }
    }
}
