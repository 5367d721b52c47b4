/*
 * Holds the data behind the snapshot editor's overview tab, together with a factory that creates
 * snapshot editor controllers. The factory is a lazily created singleton guarded by a lock.
 * SnapshotEditorData carries the snapshot's identity, dates, description and owner as plain
 * properties, plus an observable component list that the tab binds to. Components are either added
 * one at a time, or cached as an id-to-name dictionary with cacheCompList and replayed into the
 * list with updateCompList, which needs a cached dictionary first.
 */
using System;
using System.Windows;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.editors;
using com.ibm.team.process.common;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.itemssources;
using Microsoft.VisualStudio.Shell;
using com.ibm.team.scm.ui.resources;
using System.Collections.Generic;

namespace com.ibm.team.scm.ui.editors.snapshot
{
    internal class SnapshotEditViewControllerFactory : IRtcEditViewControllerFactory
    {
        /// <summary>
        /// Created on the first read of DefaultInstance.
        /// </summary>
        private static SnapshotEditViewControllerFactory instance;
        private static object lockClass = new object();

        public static SnapshotEditViewControllerFactory DefaultInstance
        {
            get
            {
                // The lock ensures that concurrent first reads build only one instance.
                lock (SnapshotEditViewControllerFactory.lockClass)
                {
                    if (SnapshotEditViewControllerFactory.instance == null)
                    {
                        SnapshotEditViewControllerFactory.instance =
                            new SnapshotEditViewControllerFactory();
                    }
                }
                return instance;
            }
        }

        public RtcEditViewController CreateController(DependencyObject parent, String uniqueFileName,
            uint documentId, bool newArtifact)
        {
            // Each call builds a new controller, and the factory keeps no reference to it.
            SnapshotEditViewController controller = new SnapshotEditViewController(parent, uniqueFileName,
                documentId, newArtifact);
            return controller;
        }
    }

    public class SnapshotEditorData
    {

        public ITeamRepository Repository { get; private set; }

        public string CreatedBy { get; set; }

        public string CreatedOn { get; set; }

        public string ModifiedOn { get; set; }

        public string SnapshotName { get; set; }

        public string Description { get; set; }

        public WorkspaceWrapper WsWrapper { get; set; }

        public Uri OwnerIcon { get; set; }

        public Uri OwnerOverlay { get; set; }

        public string Owner { get; set; }

        /// <summary>
        /// Maps component item id to display name; set by cacheCompList and null until then.
        /// </summary>
        private Dictionary<string, string> complistCache;

        private ContributorWorkingCopy owningContributor;

        public ContributorWorkingCopy OwningContributor
        {
            get { return owningContributor; }

            set
            {
                owningContributor = value;
                // Setting an owner always picks the offline presence icon and the user overlay and
                // copies the contributor's name into Owner; a non-null contributor is required
                // because its Name is read.
                OwnerIcon = SCMImageCollection.GetImageUri("presence_offline.gif");
                OwnerOverlay = SCMImageCollection.GetImageUri("user_ovr.gif");
                Owner = owningContributor.Name;
            }
        }

        public string OwnerWorkspaceItemId { get; set; }

        public string ItemId { get; set; }

        public string[] BaselineItemIds { get; set; }

        public string CreatorItemId { get; set; }

        /// <summary>
        /// Readonly, so the reference handed to the list box stays valid; clearing and adding
        /// change it in place.
        /// </summary>
        public readonly WorkerThreadObservableCollection<ListBox_ComponentDetailItem> ComponentList =
            new WorkerThreadObservableCollection<ListBox_ComponentDetailItem>();

        public SnapshotEditorData(ITeamRepository repository, string itemId, string snapshotName,
            string workspaceItemid, string[] baselineItemIds, string creationDate,
            string modifiedDate, string description, string creatorItemId, WorkspaceWrapper wsWrapper)
        {
            Repository = repository;
            ItemId = itemId;
            SnapshotName = snapshotName;
            // Owner holds the resource's none text until OwningContributor is set; CreatedBy and
            // the owner icons are not set here.
            Owner = ScmUILibrary_VSResources.OWNER_NONE; // default value
            WsWrapper = wsWrapper;
            OwnerWorkspaceItemId = workspaceItemid;
            BaselineItemIds = baselineItemIds;
            CreatedOn = creationDate;
            ModifiedOn = modifiedDate;
            Description = description;
            CreatorItemId = creatorItemId;
        }

        public void ClearComponentList()
        {
            ComponentList.Clear();
        }

        public void AddComponent(string displayName, string itemId)
        {
            ListBox_ComponentDetailItem comp = new ListBox_ComponentDetailItem(
                displayName, itemId);
            ComponentList.Add(comp);
        }

        public void updateCompList()
        {
            // The list is replaced, not merged, and ends up holding exactly the cached entries in
            // dictionary enumeration order; cacheCompList must be called first, since a foreach
            // over a null cache throws.
            ComponentList.Clear();
            foreach (KeyValuePair<string, string> entry in complistCache)
            {
                // Key and Value are swapped into constructor order: an entry with key "id1" and
                // value "Core" becomes an item named Core with id id1.
                ListBox_ComponentDetailItem comp = new ListBox_ComponentDetailItem(entry.Value,
                    entry.Key);
                ComponentList.Add(comp);
            }
        }

        public void cacheCompList(Dictionary<string, string> complist)
        {
            // Keeps the caller's dictionary reference, so later changes to that dictionary show up
            // on the next updateCompList.
            complistCache = complist;
        }
    }
}
