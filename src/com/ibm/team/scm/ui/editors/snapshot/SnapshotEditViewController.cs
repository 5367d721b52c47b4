/*
 * Drives the snapshot editor, which has a single overview tab. SetEditorData stores the
 * SnapshotEditorData and keys the editor on its item id, and LayoutEditor builds the tab.
 * FetchEditDataOperation runs LoadSnapshot, which fills the data from the snapshot, the components
 * of its baselines and its creator, then caches the component map. DisplayInitialEditData adds the
 * name panel and pushes everything to the tab through UpdateEditor. Saving sends the name and
 * description to UpdateBaselineSet and reloads. DoPostSave then refreshes the tab, or restores its
 * state after a cancel or an error.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.ui.util;
using System;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.core;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.process.common;
using com.ibm.team.process.client;
using com.ibm.team.scm.common;
using com.ibm.team.repository.common;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.client;
using com.ibm.team.filesystem.client;
using System.Collections.Generic;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.repository;
using com.ibm.team.foundation.ui.editors;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.foundation.ui.labels;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.scm.ui.editors.snapshot
{
    /// <summary>
    /// Controller for the snapshot editor.
    /// </summary>
    public class SnapshotEditViewController : RtcEditViewController
    {
        /// <summary>
        /// One object shared with the tab through InitializeData. Loads fill it, the name panel
        /// writes into it, and saving reads from it.
        /// </summary>
        private SnapshotEditorData data;
        private SnapshotEditOverviewTab tabControl;
        /// <summary>
        /// Kept so that Cleanup can detach SnapshotNameChanged.
        /// </summary>
        private TabbedEditorDefaultCaption captionControl;
        private string snapshotId;

        /// <summary>
        /// Initializes a new instance of the SnapshotEditViewController class.
        /// </summary>
        /// <param name="parent">Parent DOM element.</param>
        /// <param name="uniqueDocumentId">The unique identifier for this controller instance.</param>
        /// <param name="newArtifact">The flag to indicate if this is an editor to create a new artifact.</param>
        public SnapshotEditViewController(DependencyObject parent, string uniqueFileName, uint uniqueDocumentId, bool newArtifact)
            : base(parent, uniqueFileName, uniqueDocumentId, newArtifact)
        {
        }

        protected override void InitializeBeforeLoad()
        {
            // For an existing snapshot the tab stays disabled while data loads; UpdateEditor
            // enables it again. A new snapshot has nothing to wait for.
            if(!NewFlag)
            {
                tabControl.DisableEditorTab();
            }
        }

        public override bool CheckMandatoryFields()
        {
            // Let the tab handle it
            return true;
        }

        protected override void Cleanup()
        {
            if(captionControl != null)
            {
                // Detaching the handler stops the caption control from writing into data after the
                // editor is cleaned up.
                captionControl.CaptionChangedEvent -= SnapshotNameChanged;
            }

            base.Cleanup();
        }

        protected override object FetchEditDataOperation(object arg, IProgressMonitor monitor)
        {
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "SnapshotEditViewController: Entering FetchEditDataOperation");
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUILibrary_VSResources.LOAD_SNAPSHOT_MESSAGE, 100);
            if (NewFlag)
            {
                // A new snapshot has nothing on the server yet, so no data is fetched.
                return null;
            }
            try
            {
                // LoadSnapshot returns null when the repository is missing or logged out, and that
                // null is cached as it is.
                Dictionary<string, string> comps = LoadSnapshot(monitor);
                data.cacheCompList(comps);
                return comps;
            }
            finally
            {
                monitor.Done();
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "SnapshotEditViewController: Exiting FetchEditDataOperation");
            }

        }

        public override void SetEditorData(object editorData)
        {
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "SnapshotEditViewController: Entering SetEditorData");
            this.data = editorData as SnapshotEditorData;
            if (data != null)
            {
                EditedArtifactId = data.ItemId;
            }
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "SnapshotEditViewController: Exiting SetEditorData");
        }

        protected override void LayoutEditor()
        {
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "Laying out the snapshot editor");

            this.tabControl = new SnapshotEditOverviewTab(this);
            AddTab(ScmUILibrary_VSResources.OVERVIEW_TAB_CAPTION, tabControl);
            tabControl.DisableControlsAtStartup();
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "Done laying out the stream editor");
        }

        protected override void DisplayInitialEditData()
        {
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "SnapshotEditViewController: Entering DisplayInitialEditData");
            if (data.SnapshotName == null)
            {
                // A null name becomes empty so that the name panel always receives a string.
                data.SnapshotName = string.Empty;
            }
            captionControl = AddDefaultInfoPanel(ScmUILibrary_VSResources.NAME, data.SnapshotName);                     
            captionControl.CaptionChangedEvent += SnapshotNameChanged;
            // The cached component list is applied before UpdateEditor pushes the data to the tab
            // and marks it clean.
            data.updateCompList();
            UpdateEditor();
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "SnapshotEditViewController: Entering DisplayInitialEditData");
        }

        public override string GetCaption()
        {
            // The name is null until the first load fills it, so the tab shows a loading text
            // until then.
            if (data.SnapshotName != null)
            {
                return data.SnapshotName;
            }
            return CommonMessages.LOADING_MESSAGE;
        }

        protected override object RunSaveOperation(object arg, IProgressMonitor monitor)
        {
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "SnapshotEditViewController: Entering RunSaveOperation");
            monitor = ProgressMonitorUtil.BeginWork(monitor, string.Format(CommonMessages.Saving_Message, data.SnapshotName), 100);
            try
            {
                monitor.Worked(10);
                // The tab stays disabled while saving; DoPostSave re-enables it via UpdateEditor
                // on success, or directly on an error or a cancel.
                tabControl.DisableEditorTab();
                // Only the name and description are sent from the editor's data; the item id
                // selects the snapshot.
                FilesystemClient.DefaultInstance.UpdateBaselineSet(
                    data.SnapshotName,
                    data.Description,
                    data.ItemId,
                    data.Repository.ConnectionInfo.RepositoryURI,
                    null,
                    new SubProgressMonitor(monitor, 20));

                // Reloading after the update lets the editor show what the server now holds. The
                // returned map reaches DoPostSave as its result.
                return LoadSnapshot(monitor);
            }
            finally
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "SnapshotEditViewController: Exiting RunSaveOperation");
                monitor.Worked(10);
                monitor.Done();
            }
        }

        protected override void DoPostSave(object arg, object result, bool isCancelled, Exception error)
        {
            try
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "SnapshotEditViewController: Entering DoPostSave");
                if (isCancelled)
                {
                    // On cancel, the tab is re-enabled and the dirty flag is left as it was.
                    tabControl.EnableEditorTab();
                    return;
                }

                if (error != null)
                {
                    // Any error restores the dirty flag, re-enables the tab and is reported.
                    editor.Dirty = true;
                    tabControl.EnableEditorTab();
                    String title = ScmUILibrary_VSResources.Save_Snapshot_Failed_Title;
                    String message = String.Format(ScmUILibrary_VSResources.Save_Snapshot_Failed_Message, data.SnapshotName);
                    ExceptionHandler.Handle(this.Parent, title, message, error);
                    return;
                }

                // This is the component map from LoadSnapshot; it is null when the repository was
                // logged out.
                Dictionary<String, String> components = result as Dictionary<String, String>;
                data.cacheCompList(components);
                data.updateCompList();
                UpdateEditor();
            }
            catch (Exception e)
            {
                // Exceptions raised while refreshing the editor are only traced, not rethrown.
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "SnapshotEditViewController: Exception running DoPostSave " + e);
            }
            finally
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "SnapshotEditViewController: Exiting DoPostSave");
            }
        }

        protected override string EditedArtifactId
        {
            get { return this.snapshotId; }
            set { this.snapshotId = value; }
        }

        void SnapshotNameChanged(object sender, EventArgs e)
        {
            // Edits in the name panel go straight into data, so the next save sends the typed
            // name.
            data.SnapshotName = captionControl.ItemName;
        }

        /// <summary>
        /// Copies the snapshot's fields into data. Dates are stored as display labels, not as date
        /// values.
        /// </summary>
        private void GetSnapshot(IProgressMonitor monitor)
        {
            ScmSnapshot dto = ScmClient.DefaultInstance.GetSnapshot(data.Repository, data.ItemId,
                new SubProgressMonitor(monitor, 100));

            data.SnapshotName = dto.Name;
            data.Description = dto.Comment;
            data.CreatorItemId = dto.Creator.ItemId;
            data.CreatedOn = DateLabelProvider.GetDateLabel(dto.CreationDate);
            data.ModifiedOn = DateLabelProvider.GetDateLabel(dto.ModificationDate);
            data.OwnerWorkspaceItemId = dto.Owner.ItemId;
            data.BaselineItemIds =  dto.BaselineItemIds;
        }

        /// <summary>
        /// Turns the snapshot's baselines into a map from component item id to component name. For
        /// example, baselines in components c1 and c2 give {c1: name1, c2: name2}.
        /// </summary>
        private Dictionary<string, string> GetComponents(IProgressMonitor monitor)
        {
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "SnapshotEditViewController: Entering GetComponents");
            FilesystemClient fsClient = FilesystemClient.DefaultInstance;
            // GetSnapshot must already have run, since it sets BaselineItemIds.
            List<string> ids = new List<string>(data.BaselineItemIds);

            GetBaselinesDTO baselinesDto = fsClient.GetBaselines(data.Repository, ids,
                new SubProgressMonitor(monitor, 50));
            BaselineDTO[] baselinesInRepository = baselinesDto.BaselinesInRepository;

            List<string> compIds = new List<string>();
            foreach(BaselineDTO bDto in baselinesInRepository)
            {
                compIds.Add(bDto.ComponentItemId);
            }

            ScmComponent2List comps = ScmClient.DefaultInstance.GetComponentsByIds(data.Repository, compIds.ToArray(),
                new SubProgressMonitor(monitor, 100));

            Dictionary<String, String> compMap = new Dictionary<string,string>();
            // When the lookup returns no list, or a list with no components, the map is empty
            // rather than null.
            if(comps != null && comps.Components != null)
            {
                foreach (ScmComponent2 comp in comps.Components)
                {
                    // Dictionary.Add throws ArgumentException if the same component item id
                    // appears twice in the result.
                    compMap.Add(comp.ItemId, comp.Name);
                }
            }

            return compMap;
        }

        private void GetSnapshotOwner(IProgressMonitor monitor)
        {
            ContributorWorkingCopy owner =
               AdminClient.DefaultInstance.GetContributorByUUID(
                       data.Repository,
                       data.CreatorItemId,
                       new SubProgressMonitor(monitor, 10));

            // When no contributor is found, the owner and creator name keep whatever values they
            // had.
            if (owner != null)
            {
                data.OwningContributor = owner;
                data.CreatedBy = owner.Name;
            }
        }

        private void SetOverviewTabData()
        {
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "SnapshotEditViewController: Entering SetOverviewTabData");
            // The caption is refreshed because a save may have changed the name.
            SetCaption(GetCaption());
            this.tabControl.InitializeData(data);
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "SnapshotEditViewController: Exiting SetOverviewTabData");
        }

        private Dictionary<string, string> LoadSnapshot(IProgressMonitor monitor)
        {
            // When there is no repository or it is not logged in, this returns null without
            // touching data.
            if (data.Repository == null || data.Repository.State != TeamRepositoryState.LOGGED_IN) return null;

            // The order matters: GetSnapshot sets BaselineItemIds and CreatorItemId, which
            // GetComponents and GetSnapshotOwner then read.
            GetSnapshot(
                new SubProgressMonitor(monitor, 30));

            Dictionary<string, string> comps = GetComponents(new SubProgressMonitor(monitor, 30));

            GetSnapshotOwner(new SubProgressMonitor(monitor, 20));
            return comps;
        }

        private void UpdateEditor()
        {
            tabControl.EnableEditorTab();
            SetOverviewTabData();
            // Runs after every successful load or save, so the editor shows server state and is
            // clean.
            editor.Dirty = false;
        }
    }
}
