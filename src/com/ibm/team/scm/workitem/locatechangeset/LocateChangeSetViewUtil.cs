/*
 * Static entry points that open the Locate Change Set editor. Each one asks the editor manager for
 * a new controller built by the shared factory and records the calling thread's dispatcher on it.
 * It then fills a LocateChangeSetViewData from its arguments and hands it over with SetEditorData
 * before creating the tabbed editor. Errors inside the try block are written to the trace at error
 * level and not rethrown, so callers get no signal of failure. The controller lookup and
 * dispatcher assignment sit outside the try block and can still throw.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.foundation.ui.editors;
using com.ibm.team.RTC.NET.diagnostic;
using System.Diagnostics;
using System.Windows.Threading;
using com.ibm.team.filesystem.client;
using com.ibm.team.scm.ui;
using com.ibm.team.repository.common;
using com.ibm.team.workitem.common.wrapper;
using com.ibm.team.scm.workitem.operations;
using com.ibm.team.scm.common.wrappers;

namespace com.ibm.team.scm.workitem.locatechangeset
{
    public class LocateChangeSetViewUtil
    {
        /// <summary>
        /// Leaves Repository and every list null, which the controller shows as a single empty tab.
        /// </summary>
        public static void  ShowEmptyLocateChangeSetEditor()
        {
            RTCTrace.Msg(TraceLevel.Verbose, "LocateChangeSetViewUtil : Entering ShowEmptyLocateChangeSetEditor");
            RtcEditViewController controller = RtcEditorManager.DefaultInstance.GetControllerForNew(null, LocateChangeSetViewControllerFactory.DefaultInstance);
            controller.CurrentDispatcher = Dispatcher.CurrentDispatcher;
            try
            {
                LocateChangeSetViewData data = new LocateChangeSetViewData();
                // The data is handed over before the editor is created, because the controller
                // reads it when it displays its initial content.
                controller.SetEditorData(data);
                controller.CreateTabbedEditor(FilesystemClientResourceUtil.LocateChangesetEditorTitle, SCMImageCollection.GetImageUri(SCMImageCollection.LOCATECHANGESET_ICON) , null);
                RTCTrace.Msg(TraceLevel.Verbose, "LocateChangeSetViewUtil : Exiting ShowEmptyLocateChangeSetEditor");
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Error, "Error Opening Locate ChangeSet Editor" + e.Message);
            }
        }
        /// <summary>
        /// Both lists may be given. The controller shows the work items if that list is non-empty
        /// and falls back to the change sets otherwise.
        /// </summary>
        public static void ShowLocateChangeSetEditor(ITeamRepository repository , List<WorkItemWrapper> workItemIds , List<ChangeSetData> changeSetDatas )
        {
            RTCTrace.Msg(TraceLevel.Verbose, "LocateChangeSetViewUtil : Entering ShowLocateChangeSetEditor");
            RtcEditViewController controller = RtcEditorManager.DefaultInstance.GetControllerForNew(null, LocateChangeSetViewControllerFactory.DefaultInstance);
            controller.CurrentDispatcher = Dispatcher.CurrentDispatcher;
            try
            {
                LocateChangeSetViewData data = new LocateChangeSetViewData();
                data.Repository = repository;
                data.WorkItemList = workItemIds;
                data.ChangeSets = changeSetDatas;
                controller.SetEditorData(data);
                controller.CreateTabbedEditor(FilesystemClientResourceUtil.LocateChangesetEditorTitle, SCMImageCollection.GetImageUri(SCMImageCollection.LOCATECHANGESET_ICON), null);
                RTCTrace.Msg(TraceLevel.Verbose, "LocateChangeSetViewUtil : Exiting ShowLocateChangeSetEditor");
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Error, "Error Opening Locate ChangeSet Editor" + e.Message);
            }
        }

        /// <summary>
        /// Only one list is shown, chosen in the order workspaces, baselines, then snapshots, with
        /// the first non-empty list winning.
        /// </summary>
        public static void ShowLocateChangeSetEditor(ITeamRepository repository, List<WorkspaceWrapper> workspaceWrappers, List<BaselineWrapper> baselineWrappers , List<SnapshotWrapper> snapshotWrappers)
        {
            RTCTrace.Msg(TraceLevel.Verbose, "LocateChangeSetViewUtil : Entering ShowLocateChangeSetEditor2");
            RtcEditViewController controller = RtcEditorManager.DefaultInstance.GetControllerForNew(null, LocateChangeSetViewControllerFactory.DefaultInstance);
            controller.CurrentDispatcher = Dispatcher.CurrentDispatcher;
            try
            {
                LocateChangeSetViewData data = new LocateChangeSetViewData();
                data.Repository = repository;
                data.WorkspaceWrappers = workspaceWrappers;
                data.BaselineWrappers = baselineWrappers;
                data.SnapshotWrappers = snapshotWrappers;
                controller.SetEditorData(data);
                controller.CreateTabbedEditor(FilesystemClientResourceUtil.LocateChangesetEditorTitle, SCMImageCollection.GetImageUri(SCMImageCollection.LOCATECHANGESET_ICON), null);
                RTCTrace.Msg(TraceLevel.Verbose, "LocateChangeSetViewUtil : Exiting ShowLocateChangeSetEditor2");
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Error, "Error Opening Locate ChangeSet Editor" + e.Message);
            }
        }

    }


}
