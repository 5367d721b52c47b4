/*
 * Shows lock search results in a list view and keeps the rows current while the view is open.
 * LoadResults binds a fresh ObservableCollection, and for matching input it runs the input's
 * Compute through an OperationRunner; WorkerCompleted then copies the input's search entries into
 * that collection. The constructor subscribes to the shared SCM event mediator. Unlock events
 * remove matching rows. Transfer events re-query locks for the affected components and streams,
 * and the results refresh the owner and wrapper of matching rows. Dispose removes those
 * subscriptions. Column drags are clamped to a minimum width, and the context menu is built from
 * the selected rows' lock wrappers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.filesystem.ui.searchdata;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.foundation.ui.labels;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.search;
using com.ibm.team.foundation.ui.search.data;
using com.ibm.team.repository;
using com.ibm.team.scm;
using com.ibm.team.scm.common.events;
using com.ibm.team.scm.rich.rest.dto;

namespace com.ibm.team.filesystem.ui.searchui
{
    /// <summary>
    /// Interaction logic for LocksResultsListView.xaml
    /// </summary>
    public partial class LocksResultsListView : SearchResultUserControl
    {
        /// <summary>
        /// LoadResults compares this value with input.Description, and it also serves as the
        /// identifier of the progress dialog.
        /// </summary>
        public static string ID = "Locks";

        private readonly SearchView searchView;
        /// <summary>
        /// Narrowest width, in WPF layout units, that Thumb_DragDelta lets a column keep after a
        /// resize drag.
        /// </summary>
        private const double MIN_WIDTH = 25;

        public LocksResultsListView(SearchView searchView)
        {
            InitializeComponent();
            this.searchView = searchView;

            // The mediator is a shared default instance, so these subscriptions last until Dispose
            // removes them.
            ScmEventMediator.DefaultInstance.ResourceUnlocked += HandleResourceUnlockEvent;
            ScmEventMediator.DefaultInstance.ResourceTransferred += HandleResourceTransferEvent;

            // Passing true for handledEventsToo lets Thumb_DragDelta see drag deltas that the
            // column header has already marked as handled.
            locksListView.AddHandler(Thumb.DragDeltaEvent, new DragDeltaEventHandler(Thumb_DragDelta), true);
        }

        private void HandleResourceUnlockEvent(object sender, ResourceUnlockEventArgs resourcesUnlocked)
        {
            // Nothing happens unless a list is bound and the event names at least one resource.
            if (locksListView.DataContext != null && resourcesUnlocked != null && resourcesUnlocked.ResourceList != null && resourcesUnlocked.ResourceList.Count > 0)
            {
                // Ignore the event when it is not raised on the UI thread
                if (!CheckAccess())
                {
                    return;
                }

                List<String> resKeys = new List<string>(resourcesUnlocked.ResourceList.Count);

                foreach (ResourceUnlockEventArgs.ResourceData rd in resourcesUnlocked.ResourceList)
                {
                    resKeys.Add(String.Format("{0}{1}{2}{3}", rd.RepositoryURL, rd.ItemId, rd.ComponentId, rd.StreamId));
                }

                ObservableCollection<LocksViewObject> locksList = locksListView.DataContext as ObservableCollection<LocksViewObject>;

                if (locksList != null)
                {
                    // Matches are gathered first and removed afterwards, because removing from the
                    // collection inside its own foreach would make the enumerator throw.
                    List<LocksViewObject> locksToDelete = new List<LocksViewObject>(resourcesUnlocked.ResourceList.Count);
                    foreach (LocksViewObject lvO in locksList)
                    {
                        if (lvO.Wrapper == null)
                        {
                            continue;
                        }
                        String key = String.Format("{0}{1}{2}{3}", lvO.Wrapper.RepositoryURL, lvO.Wrapper.FileItemId, lvO.Wrapper.ComponentItemId, lvO.Wrapper.StreamItemId);
                        if (resKeys.Contains(key))
                        {
                            locksToDelete.Add(lvO);
                        }
                    }

                    foreach (LocksViewObject del in locksToDelete)
                    {
                        locksList.Remove(del);
                    }

                    // Once the last row is gone, the view falls back to the initial page with a
                    // no-locks message.
                    if (locksList.Count == 0)
                    {
                        //Reset to the initial page
                        searchView.SetInitialPage(FilesystemUILibraryResources.NoLocksToDisplay);
                    }
                }
            }
        }

        private void HandleResourceTransferEvent(object sender, ResourceTransferEventArgs resourcesTransferred)
        {
            // RunUpdate performs the lock query under a status viewer. UpdateComplete then
            // receives its result, the cancellation flag and any error.
            OperationRunner<ResourceTransferEventArgs, LocksSearchData.LocksInfo> operationRunner =
                    new OperationRunner<ResourceTransferEventArgs, LocksSearchData.LocksInfo>(ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(searchView, FilesystemUILibraryResources.LockedResources_UpdateOperationProgress));

            operationRunner.Run(RunUpdate, resourcesTransferred, UpdateComplete);
        }

        private LocksSearchData.LocksInfo RunUpdate(ResourceTransferEventArgs argument, IProgressMonitor monitor)
        {
            // Returning null makes UpdateComplete skip the refresh.
            if (argument.ResourceList == null || argument.ResourceList.Count == 0)
            {
                return null;
            }

            // Each component and stream appears once in the search criteria, even when several
            // transferred resources share it.
            IEnumerable<string> comps = (from x in argument.ResourceList
                                         select x.ComponentId).Distinct();
            IEnumerable<string> streams = (from x in argument.ResourceList
                                           select x.StreamId).Distinct();

            com.ibm.team.scm.common.rest.ParmsLockSearchCriteria p = new com.ibm.team.scm.common.rest.ParmsLockSearchCriteria();
            p.componentItemIds = comps.ToArray();
            p.streamItemIds = streams.ToArray();
            // The contributor and the repository are both read from the first resource, and they
            // apply to the whole query.
            p.lockedByContributorId = argument.ResourceList[0].ContributorItemId;

            return LocksSearchData.GetLocks(argument.ResourceList[0].Repository, p, new SubProgressMonitor(monitor, 80));
        }

        private void UpdateComplete(ResourceTransferEventArgs argument, LocksSearchData.LocksInfo result, Boolean isCanceled, Exception error)
        {
            if (isCanceled)
            {
                return;
            }

            if (error != null)
            {
                ExceptionHandler.Handle(FilesystemUILibraryResources.LocksHeader, FilesystemUILibraryResources.FindLocksFailed, error);
                return;
            }

            if (result != null)
            {
                // These keys use item, component and stream ids only, without the repository URL.
                // CreateResultCollection and the row loop below build keys in the same format.
                List<String> res = new List<string>(argument.ResourceList.Count);
                foreach (ResourceTransferEventArgs.ResourceData rd in argument.ResourceList)
                {
                    res.Add(String.Format("{0}{1}{2}", rd.ItemId, rd.ComponentId, rd.StreamId));
                }

                // The table holds new view objects only for locks whose key matches a transferred
                // resource.
                Hashtable retrievedInfo = CreateResultCollection(result.Locks, result.Keys, res, argument.ResourceList[0].Repository.ConnectionInfo.RepositoryURI);

                ObservableCollection<LocksViewObject> locksList = locksListView.DataContext as ObservableCollection<LocksViewObject>;

                // Rows are changed only when the call is on the list view's thread. Otherwise the
                // retrieved data is dropped.
                if (locksList != null && locksListView.CheckAccess())
                {
                    foreach (LocksViewObject lvO in locksList)
                    {
                        LockWrapper lW = lvO != null ? lvO.Wrapper : null;
                        if (lW != null)
                        {
                            String key = String.Format("{0}{1}{2}", lW.FileItemId, lW.ComponentItemId, lW.StreamItemId);
                            if (res.Contains(key))
                            {
                                // A row whose key was transferred but that came back without a
                                // lock is left unchanged. Matching rows are updated in place, so
                                // selection and position stay as they were.
                                LocksViewObject lvOInsert = retrievedInfo[key] as LocksViewObject;
                                if (lvOInsert != null)
                                {
                                    lvO.Owner = lvOInsert.Owner;
                                    lvO.updateLockWrapper(lvOInsert.Wrapper);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Walks workspace, then component, then contributor, then versionable. For each
        /// versionable whose key is in resKeys it builds a LocksViewObject, with the workspace id
        /// standing in the stream position of the key. Names come from keys by item id, and any
        /// missing name falls back to Unknown.
        /// </summary>
        private Hashtable CreateResultCollection(ScmWorkspaceLocks[] result, IDictionary<string,string> keys, List<String> resKeys, string rURl)
        {
            Hashtable res = new Hashtable();

            if (result != null)
            {
                for (int i = 0; i < result.Length; i++)
                {
                    ScmWorkspaceLocks wsL = result[i];

                    if (wsL.ComponentLocks != null)
                    {
                        foreach (ScmComponentLocks cL in wsL.ComponentLocks)
                        {
                            if (cL.ContributorLocks != null)
                            {
                                foreach (ScmContributorLocks coL in cL.ContributorLocks)
                                {
                                    if (coL.Versionables != null)
                                    {
                                        for (int j = 0; j < coL.Versionables.Length; j++)
                                        {
                                            IVersionableHandle vH = coL.Versionables[j];

                                            // For example, item "A", component "C" and workspace
                                            // "S" give the key "ACS", which is the same key
                                            // UpdateComplete builds for a resource with those ids.
                                            String key = String.Format("{0}{1}{2}", vH.ItemId, cL.Component.ItemId, wsL.Workspace.ItemId);

                                            if (resKeys.Contains(key))
                                            {
                                                String streamName;
                                                if (!keys.TryGetValue(wsL.Workspace.ItemId, out streamName))
                                                {
                                                    streamName = FilesystemUILibraryResources.Unknown;
                                                }

                                                String compName;
                                                if (!keys.TryGetValue(cL.Component.ItemId, out compName))
                                                {
                                                    compName = FilesystemUILibraryResources.Unknown;
                                                }

                                                String owner;
                                                if (!keys.TryGetValue(coL.Contributor.ItemId, out owner))
                                                {
                                                    owner = FilesystemUILibraryResources.Unknown;
                                                }
                                                String fileName;
                                                if (!keys.TryGetValue(vH.ItemId, out fileName))
                                                {
                                                    fileName = FilesystemUILibraryResources.Unknown;
                                                }

                                                // The wrapper keeps the raw file name, while the
                                                // displayed Name below has control characters
                                                // removed.
                                                LockWrapper lW = new LockWrapper(rURl, vH.ItemId, fileName, cL.Component.ItemId, wsL.Workspace.ItemId, coL.Contributor.ItemId);

                                                LocksViewObject lvO = new LocksViewObject(lW, rURl);
                                                lvO.Name = LabelUtil.RemoveControlCharacters(fileName);
                                                lvO.Component = compName;
                                                lvO.Owner = owner;
                                                lvO.Stream = streamName;

                                                // If the same key occurs again, the later entry
                                                // replaces the earlier one.
                                                res[key] = lvO;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return res;
        }

        public override void LoadResults(ISearchInput input)
        {
            // The list is reset before the Description check. An input with a different
            // Description therefore leaves the view empty.
            locksListView.DataContext = new ObservableCollection<LocksViewObject>();

            if (input.Description.Equals(LocksResultsListView.ID))
            {
                // WorkerCompleted resets this wait cursor in its finally block.
                searchView.Cursor = Cursors.Wait;
                FetchAndLoadResults(input);
            }
        }

        public override void Dispose()
        {
            // Unsubscribing here is what stops the shared mediator from calling into a disposed
            // view.
            ScmEventMediator.DefaultInstance.ResourceUnlocked -= HandleResourceUnlockEvent;
            ScmEventMediator.DefaultInstance.ResourceTransferred -= HandleResourceTransferEvent;
            locksListView.DataContext = null;
            base.Dispose();
        }

        private void FetchAndLoadResults(ISearchInput input)
        {
          // The timestamp is cleared before the fetch starts, and WorkerCompleted sets a new one
          // only when the fetch succeeds.
          searchView.ClearRefreshTimeStamp();
          searchView.SetLabelContent(FilesystemUILibraryResources.LocksHeader);

          OperationRunner<ISearchInput, object> operationRunner = new OperationRunner<ISearchInput, object>(new ProgressMonitorDialog(searchView, ID));

          operationRunner.Run(WorkerRun, input, WorkerCompleted);
        }

        /// <summary>
        /// Compute fills arg.SearchEntries, which WorkerCompleted reads. The returned object is not
        /// used.
        /// </summary>
        private object WorkerRun(ISearchInput arg, IProgressMonitor monitor)
        {
            /*this computes all operations */
            arg.Compute(monitor);
            return null;
        }

        /// <summary>
        /// On cancellation or error this returns to the initial page, and an error is reported
        /// first. On success it records the refresh time and refills the bound list from
        /// input.SearchEntries. An empty result shows the no-locks-found page instead.
        /// </summary>
        private void WorkerCompleted(ISearchInput input, object result, bool isCancelled, Exception error)
        {
            try
            {
                if (isCancelled)
                {
                searchView.SetInitialPage();
                return;
                }

                if(error != null)
                {
                ExceptionHandler.Handle(FilesystemUILibraryResources.LocksHeader, FilesystemUILibraryResources.FindLocksFailed, error);
                searchView.SetInitialPage();
                return;
                }

                searchView.UpdateRefreshTimeStamp(this.CurrentTime);

                ObservableCollection<LocksViewObject> currLocksList = locksListView.DataContext as ObservableCollection<LocksViewObject>;

                // The list is filled only on the list view's thread. The collection is cleared
                // first so that repeated completions do not duplicate rows.
                if (currLocksList != null && locksListView.CheckAccess())
                {
                currLocksList.Clear();

                if (input.SearchEntries.Count > 0)
                {
                    foreach (ISearchResultObject sEntry in input.SearchEntries)
                    {
                        currLocksList.Add(sEntry as LocksViewObject);
                    }

                    // Selecting the first row gives the list an initial selection as soon as
                    // results appear.
                    locksListView.SetValue(ListBox.SelectedIndexProperty, 0);
                }
                else
                {
                    searchView.SetInitialPage(FilesystemUILibraryResources.FindLocks_NoLocksFound);
                    return;
                }
                }
            }
            finally
            {
                // The cursor reset runs on every path, including the early returns above.
                searchView.Cursor = null;
            }
        }

        /// <summary>
        /// When a column header's thumb drags a column below MIN_WIDTH, its width is set back to
        /// MIN_WIDTH. For example, a drag to 10 becomes 25.
        /// </summary>
        private void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            Thumb thumb = e.OriginalSource as Thumb;

            if (thumb != null)
            {
                GridViewColumnHeader colHeader = thumb.TemplatedParent as GridViewColumnHeader;

                if (colHeader != null && colHeader.Column.ActualWidth < MIN_WIDTH)
                {
                    colHeader.Column.Width = MIN_WIDTH;
                }
            }

            // Every drag delta routed here is marked handled, whether or not the width was
            // clamped.
            e.Handled = true;
        }

        /// <summary>
        /// Menu contributions are looked up from the lock-wrapper selection, but they are added to
        /// the menu together with the selection of the view objects themselves.
        /// </summary>
        private void OnContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            FrameworkElement fe = sender as FrameworkElement;

            if (fe == null)
            {
                return;
            }

            ContextMenu cm = fe.ContextMenu;

            Selection selectedWrapperSelection = null;
            Selection lockWrapperSelection = null;

            GetWrappers(out selectedWrapperSelection, out lockWrapperSelection);

            ContributedMenuItem[] contributedData = ContextMenuHelper.GetContextMenuItemContributions(lockWrapperSelection);
            ContextMenuHelper.ContributeItemsToContextMenu(selectedWrapperSelection, contributedData, cm);
        }

        // Get the selected view objects and their lock wrappers for the context menu
        private void GetWrappers(out Selection selectedWrapper, out Selection lockWrapper)
        {
            // When nothing is selected, both outputs stay null and are passed on to the context
            // menu helpers as null.
            selectedWrapper = null;
            lockWrapper = null;

            if (locksListView.SelectedItems.Count > 0)
            {
                List<LockWrapper> selWrap = new List<LockWrapper>(locksListView.SelectedItems.Count);
                List<LocksViewObject> selectedList = new List<LocksViewObject>(locksListView.SelectedItems.Count);

                foreach (object o in locksListView.SelectedItems)
                {
                    LocksViewObject vO = o as LocksViewObject;

                    if (vO != null)
                    {
                        selectedList.Add(vO);

                        // Rows without a wrapper still count in the view-object selection, but
                        // they are left out of the wrapper selection.
                        if (vO.Wrapper != null)
                        {
                            selWrap.Add(vO.Wrapper);
                        }
                    }
                }

                selectedWrapper = Selection.Create(this, selectedList);
                lockWrapper = Selection.Create(this, selWrap);
            }
        }
    }
}
