/*
 * Highlights, in a sync tree view, every item that refers to the same thing as the single selected
 * item. A selection change calls Update, which stores the item's handle and, if no lookup is
 * pending, schedules a delayed background job. That job asks the filesystem REST client for the
 * same occurrences of the item's id. The result goes through the UI dispatcher to
 * OnUpdateSameOccurrences, which walks the tree and sets each item's background. The UI thread and
 * the background job share currentDTO, and the root pass clears it and reruns Update if the
 * selection moved on meanwhile.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.RTC.NET.diagnostic;
using IFilesystemRestClient = com.ibm.team.filesystem.service.rest.IFilesystemRestClient;

namespace com.ibm.team.filesystem.ui
{
    public class SyncViewSameOccurrences
    {

        /// <summary>
        /// Used to send results to the UI dispatcher; its first parameter gets treeItemRoots, which
        /// OnUpdateSameOccurrences walks as a collection.
        /// </summary>
        public delegate void OnUpdateSameOccurrencesHandler(PCTreeItem treeItemRoots, Object dto, HashSet<Occurrence> matches);

        /// <summary>
        /// Key for a match: an id plus an optional item type. The one-argument constructor leaves
        /// detail at the enum default, so Occurrence(5) and Occurrence(5, INCOMING) are different
        /// keys.
        /// </summary>
        public class Occurrence
        {
            public int id;
            public PCTreeItemType detail;

            public Occurrence(int id)
            {
                this.id = id;
            }

            public Occurrence(int id, PCTreeItemType detail)
            {
                this.id = id;
                this.detail = detail;
            }

            public override bool Equals(Object obj)
            {
                // Comparing exact runtime types means a subclass instance never equals a base
                // instance.
                if (obj == null || GetType() != obj.GetType())
                {
                    return false;
                }
                Occurrence o = (Occurrence)obj;
                return (id == o.id) && (detail == o.detail);
            }

            public override int GetHashCode()
            {
                // Hashes on id only, so entries that differ only in detail share a bucket and are
                // then told apart by Equals.
                return id;
            }
        }

        private readonly Dispatcher uiDispatcher;
        private readonly PCTreeItem treeItemRoots;
        /// <summary>
        /// Holds the latest selected handle. While it is non-null, Update only replaces it and does
        /// not schedule another job.
        /// </summary>
        private Object currentDTO = null;

        public SyncViewSameOccurrences(CustomTreeView treeView, Dispatcher uiDispatcher, PCTreeItem treeItemRoots)
        {
            this.uiDispatcher = uiDispatcher;
            this.treeItemRoots = treeItemRoots;
            treeView.SelectedItemsEvent += treeView_SelectedItemsEvent;
        }

        private void treeView_SelectedItemsEvent(Object o, CustomTreeView.SelectedItemsEventArgs e)
        {
            CustomTreeView tree = (CustomTreeView)o;
            // Selecting zero items or several items leaves the current highlighting unchanged.
            if (tree.GetSelectedItems().Count == 1)
            {
                PCTreeItem treeItem = tree.SelectedItem as PCTreeItem;
                Object dto = (treeItem == null) ? null : treeItem.Handle;
                Update(dto);
            }
        }

        private void Update(Object dto)
        {
            RTCTrace.Msg(TraceLevel.Info, "Executing SyncViewSameOccurrences.Update()...");
            // A new job starts only when nothing is pending. Otherwise the newer dto is picked up
            // by the pending job, or by the rerun at the end of the root pass.
            bool fireEvent = (currentDTO == null);
            currentDTO = dto;
            if (fireEvent)
            {
                OperationRunner<Object, Object> runner = new OperationRunner<Object, Object>(null);
                // wait more than the delegate (the thread is fast), in case the user may want to navigate more rapidly
                runner.Schedule(1000, delegate(Object obj0, IProgressMonitor monitor)
                {
                    // Reads currentDTO when the job runs, not when it was scheduled, so quick
                    // navigation during the delay collapses into one lookup for the latest
                    // selection.
                    Object localDTO = currentDTO;
                    // NOTE: this may take a few seconds
                    HashSet<Occurrence> matches = null;
                    // The finally block makes the UI callback run even if the lookup throws,
                    // passing an empty set. That resets the highlights and clears currentDTO.
                    // Without it, currentDTO would stay set and Update would never schedule again.
                    try
                    {
                        matches = GetOccurrences(SyncCache.Instance.GetSyncView(), localDTO, monitor);
                    }
                    finally
                    {
                        // we may need monitor not done when BeginInvoke has finished, so not perform in another thread
                        uiDispatcher.BeginInvoke(DispatcherPriority.Background, new OnUpdateSameOccurrencesHandler(OnUpdateSameOccurrences),
                            treeItemRoots, localDTO, matches ?? new HashSet<Occurrence>());
                    }
                    return null;
                }, null /* cancel */, null /*completed */ );
            }
        }

        private void OnUpdateSameOccurrences(ObservableCollection<PCTreeItem> treeItems, Object dto, HashSet<Occurrence> matches)
        {
            foreach (PCTreeItem treeItem in treeItems)
            {
                // NOTE: we may have 'highlighted' (focus event on tree) other colors in addition to 'same occurrences'
                treeItem.Background = match(treeItem, matches) ? PCTreeItem.HIGHLIGHTED : PCTreeItem.DEFAULT;
                // Recurses with the item itself as the child collection, passing the same matches
                // down.
                if (treeItem.Count > 0)
                {
                    OnUpdateSameOccurrences(treeItem, dto, matches);
                }
            }
            // Only the top-level call ends the update cycle; recursive calls fail this reference
            // check.
            if (treeItems == treeItemRoots)
            {
                // handle asynchronous change of DTO
                Object localDTO = currentDTO;
                currentDTO = null;
                // Example: a lookup for A is running when the user selects B, so currentDTO
                // becomes B. Here A != B, so currentDTO is cleared first, which makes Update(B)
                // schedule a fresh job.
                if (localDTO != dto)
                {
                    Update(localDTO);
                }
            }
        }

        public static HashSet<Occurrence> GetOccurrences(SyncViewDTO syncView, Object dto, IProgressMonitor monitor)
        {
            // Progress is split 10 for getting the client and 90 for the server query.
            monitor.BeginWork(FilesystemUILibraryResources.UpdatingSameOccurrences, 100);
            try
            {
                HashSet<Occurrence> occurences = new HashSet<Occurrence>();
                int id = TreeItemsUtil.GetId(dto);
                // An id of 0 returns an empty set without calling the server.
                if (id != 0)
                {
                    String copyFileArea = SyncCache.Instance.GetCopyFileArea();
                    IFilesystemRestClient client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(copyFileArea, new SubProgressMonitor(monitor, 10));
                    ParmsSyncSameOccurrences parms = new ParmsSyncSameOccurrences();
                    parms.id = id;
                    SameOccurrencesSyncDTO matchesDTO = client.getSyncSameOccurrences(parms, new SubProgressMonitor(monitor, 90));
                    if (matchesDTO.Occurrences != null)
                    {
                        // don't use 'OccurrenceIDs', because we want to show the details (incoming, unresolved, ...) - duplicated when unresolved
                        foreach (SameOccurrenceSyncDTO occurenceDTO in matchesDTO.Occurrences)
                        {
                            Occurrence occurrence;
                            // The first flag that is true wins, in the order incoming, outgoing,
                            // unresolved, suspended. With no flag set, the key is the id alone,
                            // which matches handle-based items in match.
                            if (occurenceDTO.Incoming)
                                occurrence = new Occurrence(occurenceDTO.Id, PCTreeItemType.INCOMING);
                            else if (occurenceDTO.Outgoing)
                                occurrence = new Occurrence(occurenceDTO.Id, PCTreeItemType.OUTGOING);
                            else if (occurenceDTO.Unresolved)
                                occurrence = new Occurrence(occurenceDTO.Id, PCTreeItemType.UNRESOLVED);
                            else if (occurenceDTO.Suspended)
                                occurrence = new Occurrence(occurenceDTO.Id, PCTreeItemType.SUSPENDED);
                            else
                                occurrence = new Occurrence(occurenceDTO.Id);
                            occurences.Add(occurrence);
                        }
                    }
                }
                return occurences;
            }
            finally
            {
                // Runs on both success and failure.
                monitor.Done();
            }
        }
        
        private static bool match(PCTreeItem item, HashSet<Occurrence> matches)
        {
            Occurrence match = null;
            // Change items are keyed by the id of their enclosing component plus their own type.
            // Other items are keyed by their handle's id without a type.
            if ((item.Type == PCTreeItemType.OUTGOING) || (item.Type == PCTreeItemType.OUTGOING_GROUP_DIS) || 
                (item.Type == PCTreeItemType.INCOMING) || (item.Type == PCTreeItemType.SUSPENDED) || (item.Type == PCTreeItemType.UNRESOLVED))
            {
                ComponentSyncDTO compSync = item.FindHandleOfType<ComponentSyncDTO>();
                // If no component is found, the id is 0.
                match = new Occurrence((compSync != null) ? TreeItemsUtil.GetId(compSync) : 0, item.Type);
            }
            else if (item.Handle != null)
            {
                match = new Occurrence(TreeItemsUtil.GetId(item.Handle));
            }
            // An item with none of the listed types and no handle never matches.
            return (match != null) && matches.Contains(match);
        }

        public static Color GetSameOccurrencesColor()
        {
            // NOTE: Colors.Yellow or SystemColors.GradientInactiveCaptionBrush does not work with white header
            // SystemColors.HotTrackColor too strong - Colors.DarkBlue not seen on Dark / Black
            Color color1 = SystemColors.HighlightColor;
            Color color2 = ClientEnvironment.ThemeManager.GetWindowColor();
            // Gives 20% of the system highlight color and 80% of the window color.
            return Blend(color1, color2, 20);
        }

        private static Color Blend(Color color1, Color color2, int ratio)
        {
            byte r = Blend(color1.R, color2.R, ratio);
            byte g = Blend(color1.G, color2.G, ratio);
            byte b = Blend(color1.B, color2.B, ratio);
            // The result is fully opaque whatever the alpha of the inputs.
            return Color.FromArgb(255, r, g, b);
        }

        private static byte Blend(int v1, int v2, int ratio)
        {
            // Example with ratio 20, v1=200, v2=255: (4000 + 20400) / 100 = 244. Integer division
            // truncates.
            int tmp = (ratio * v1 + (100 - ratio) * v2) / 100;
            return (byte)Math.Min(255, tmp);
        }

    }
}
