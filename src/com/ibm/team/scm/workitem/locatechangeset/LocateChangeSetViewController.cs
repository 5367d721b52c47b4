/*
 * Opens the Locate Change Set editor from data handed over up front rather than fetched. The
 * factory, a lazily created singleton, builds a new controller for each editor. A
 * LocateChangeSetViewData must be passed through SetEditorData before DisplayInitialEditData runs,
 * because that method reads the stored field without a null check. Display then adds a tab for the
 * first kind of input that has entries.
 */
using System;
using com.ibm.team.foundation.ui.editors;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.scm.workitem.wizards;
using com.ibm.team.filesystem.client;
using System.Collections.Generic;
using com.ibm.team.workitem.common.wrapper;
using com.ibm.team.scm.workitem.operations;
using System.Windows;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.foundation.ui.dialogs;
using System.Windows.Controls;

namespace com.ibm.team.scm.workitem.locatechangeset
{
    public class LocateChangeSetViewController : RtcEditViewController
    {
        private LocateChangeSetViewData data;
        public LocateChangeSetViewController( DependencyObject parent, String uniqueFileName, UInt32 editDocumentId, bool newFlag ) : base(parent, uniqueFileName, editDocumentId,newFlag){}
        protected override String EditedArtifactId { get; set; }
        /// <summary>
        /// No layout is built here; tabs are added in DisplayInitialEditData.
        /// </summary>
        protected override void LayoutEditor()
        {
        }

        /// <summary>
        /// Nothing is fetched; all input arrives through SetEditorData.
        /// </summary>
        protected override object FetchEditDataOperation(object arg, IProgressMonitor monitor)
        {
            return null;
        }

        /// <summary>
        /// Inputs are tried in a fixed priority: work items, change sets, workspaces, baselines,
        /// then snapshots. Only the first non-empty list gets a tab, and a null Repository adds an
        /// empty control as well. Example: data from ShowEmptyLocateChangeSetEditor has every list
        /// null, so only that empty tab appears. Data with both work items and change sets shows
        /// just the work items.
        /// </summary>
        protected override void DisplayInitialEditData()
        {
            if(data.Repository == null)
               AddTab(string.Empty, new LocateChangeSetControl());
            SetToolbarVisibility(false);
            if (data.WorkItemList != null && data.WorkItemList.Count > 0)
            {
                AddTab(string.Empty, new LocateChangeSetControl(data.Repository, data.WorkItemList));
            } else if (data.ChangeSets != null && data.ChangeSets.Count > 0)
            {
                AddTab(string.Empty, new LocateChangeSetControl(data.Repository, data.ChangeSets));
            } else if (data.WorkspaceWrappers != null && data.WorkspaceWrappers.Count > 0)
            {
                AddTab(string.Empty, new LocateChangeSetControl(data.Repository, data.WorkspaceWrappers));
            } else if (data.BaselineWrappers != null && data.BaselineWrappers.Count > 0)
            {
                AddTab(string.Empty, new LocateChangeSetControl(data.Repository, data.BaselineWrappers));
            } else if(data.SnapshotWrappers != null && data.SnapshotWrappers.Count > 0 )
            {
                AddTab(string.Empty, new LocateChangeSetControl(data.Repository, data.SnapshotWrappers));
            }
        }

        public override String GetCaption()
        {
            return FilesystemClientResourceUtil.LocateChangesetEditorTitle;
        }
        protected override object RunSaveOperation(object arg, IProgressMonitor monitor)
        {
            return null;
        }

        public override void SetEditorData(object editorData)
        {
            // The as cast stores null when the argument is of any other type.
            this.data = editorData as LocateChangeSetViewData;
        }
    }

    /// <summary>
    /// Carries the editor's input. Any property may be null, which DisplayInitialEditData treats
    /// the same as an empty list.
    /// </summary>
    class LocateChangeSetViewData
    {
        public ITeamRepository Repository
        {
            get;
            set;
        }
        public List<WorkItemWrapper> WorkItemList
        {
            get;
            set;
        }
        public List<ChangeSetData> ChangeSets
        {
            get;
            set;
        }

        public List<WorkspaceWrapper> WorkspaceWrappers
        {
            get;
            set;
        }
        public List<BaselineWrapper> BaselineWrappers
        {
            get;
            set;
        }
        public List<SnapshotWrapper> SnapshotWrappers
        {
            get;
            set;
        }
        public LocateChangeSetViewData()
        {
        }
    }

    class LocateChangeSetViewControllerFactory : IRtcEditViewControllerFactory
    {
        private static object lockClass = new object();
        private static LocateChangeSetViewControllerFactory instance;
        /// <summary>
        /// Creates the single factory on first read; the lock ensures concurrent first reads create
        /// only one instance.
        /// </summary>
        public static LocateChangeSetViewControllerFactory DefaultInstance
        {
            get
            {
                lock (lockClass)
                {
                    if (instance == null)
                    {
                        instance = new LocateChangeSetViewControllerFactory();
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// Returns a new controller on every call; only the factory itself is shared.
        /// </summary>
        public RtcEditViewController CreateController(DependencyObject parent, string uniqueFileName, uint uniqueDocumentId, bool newArtifact)
        {
            LocateChangeSetViewController controller = new LocateChangeSetViewController(parent, uniqueFileName, uniqueDocumentId, newArtifact);
            return controller;
        }
    }
}
