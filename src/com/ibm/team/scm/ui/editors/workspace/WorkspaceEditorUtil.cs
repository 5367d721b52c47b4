/*
 * Helpers for a workspace editor. Some find, remove or rename component and flow-target entries in
 * the editor's observable lists, matching by id or name. The others fetch a workspace from a
 * repository and build a stream working copy from its owner. The list helpers match by string
 * equality and act on the first match only. GetStreamWorkingCopy takes the wrapper's workspace, or
 * fetches it through GetWorkspace. It then uses GetOwnerType to choose how the owning project area
 * is loaded.
 */
using System;
using System.Collections.Generic;

using com.ibm.team.process.client.internalimpl;
using com.ibm.team.process.common;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.rest.dto;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.itemssources;
using System.Diagnostics;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository;
using com.ibm.team.foundation.ui;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.scm.ui.editors.workspace
{
    class WorkspaceEditorUtil
    {

        /// <summary>
        /// Type names compared exactly against an owner handle's TypeName in GetOwnerType.
        /// </summary>
        internal const string TEAM_AREA = "com.ibm.team.process.TeamArea";
        internal const string PROJECT_AREA = "com.ibm.team.process.ProjectArea";
        internal const string CONTRIBUTOR = "com.ibm.team.repository.Contributor";


        /// <summary>
        /// Removes only the first entry whose ComponentId equals compId, skipping entries with a
        /// null id. The match is found first and removed after the loop, so the collection is not
        /// changed while it is being enumerated. If nothing matches, the list is left as it was.
        /// </summary>
        internal static void RemoveComponentById(WorkerThreadObservableCollection<ListBox_ComponentDetailItem> childList, string compId)
        {
            ListBox_ComponentDetailItem component = null;
            foreach (ListBox_ComponentDetailItem item in childList)
            {
                if (item.ComponentId != null && item.ComponentId.Equals(compId))
                {
                    component = item;
                    break;
                }
            }
            if (component != null)
            {
                childList.Remove(component);
            }
        }

        /// <summary>
        /// Returns the first flow target whose handle ItemId equals flowId, or null when none
        /// matches.
        /// </summary>
        internal static ListBox_FlowTargetDetailItem FindFlowTargetById(WorkerThreadObservableCollection<ListBox_FlowTargetDetailItem> childList, string flowId)
        {
            foreach (ListBox_FlowTargetDetailItem item in childList)
            {
                if (item.Handle.ItemId != null && item.Handle.ItemId.Equals(flowId))
                {
                    return item;
                }
            }
            return null;
        }

        internal static void RemoveFlowTargetById(WorkerThreadObservableCollection<ListBox_FlowTargetDetailItem> childList, string flowId)
        {
            ListBox_FlowTargetDetailItem flow = FindFlowTargetById(childList, flowId);
            if (flow != null)
            {
                childList.Remove(flow);
            }
        }

        /// <summary>
        /// Only entries with a null ComponentId are considered, and they are matched by Name. The
        /// break means at most one item is collected. Removal waits until enumeration ends.
        /// </summary>
        internal static void RemoveComponentByName(WorkerThreadObservableCollection<ListBox_ComponentDetailItem> childList, string name)
        {
            IList<ListBox_ComponentDetailItem> list = new List<ListBox_ComponentDetailItem>();
            foreach (ListBox_ComponentDetailItem item in childList)
            {
                if (item.ComponentId == null && item.Name.Equals(name))
                {
                    list.Add(item);
                    break;
                }
            }
            foreach (ListBox_ComponentDetailItem l in list)
            {
                childList.Remove(l);
            }
        }


        /// <summary>
        /// Resolves the repository from the wrapper's RepositoryURL and defers to the
        /// three-argument overload. A null wrapper is traced and gives null.
        /// </summary>
        public static Workspace GetWorkspace(WorkspaceWrapper wrapper, IProgressMonitor monitor)
        {
            if (wrapper == null)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "WorkspaceEditorUtil.GetWorkspace wrapper is " + wrapper);
                return null;
            }
            ITeamRepository repo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(wrapper.RepositoryURL);
            return GetWorkspace(wrapper, repo, monitor);
        }

        /// <summary>
        /// Return the Workspace object associated with this wrapper
        /// </summary>
        public static Workspace GetWorkspace(WorkspaceWrapper wrapper, ITeamRepository repository, IProgressMonitor monitor)
        {
            // Stays null when either argument is null or the SCM client returns no DTO.
            Workspace workspace = null;
            if (wrapper == null || repository == null)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "WorkspaceEditorUtil.GetWorkspace wrapper is " + wrapper + " and repository is " + repository);
                return workspace;
            }
            ScmClient scmclient = ScmClient.DefaultInstance;
            // The workspace is fetched by the wrapper's ItemId and then read from the returned
            // DTO.
            WorkspaceDTO wdto = scmclient.GetWorkspace(repository, wrapper.ItemId, monitor);
            if (wdto != null)
            {
                workspace = wdto.Workspace;
            }
            return workspace;
        }
        /// <summary>
        /// Pairs the workspace with the project area that owns it, either directly or through its
        /// team area. For example, an owner whose TypeName equals TEAM_AREA leads to
        /// GetProjectAreaForTeamArea with that team area's ItemId. Contributor and unknown owners
        /// are traced and give null.
        /// </summary>
        public static StreamWorkingCopy GetStreamWorkingCopy(WorkspaceWrapper wrapper, IProgressMonitor monitor)
        {
            StreamWorkingCopy streamWc = null;
            ITeamRepository repo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(wrapper.RepositoryURL);
            Workspace ws = null;
            // A workspace already held by the wrapper is used as is; otherwise it is fetched from
            // the repository.
            if (wrapper.Workspace != null)
            {
                ws = wrapper.Workspace;
            } else {
                ws = GetWorkspace(wrapper, repo, monitor);
            }

            ProjectAreaWorkingCopy pawc = null;
            OwnerType ownerType = GetOwnerType(ws.Owner);
            if (ownerType.Equals(OwnerType.PROJECT_AREA))
            {
                pawc = ProcessClient.DefaultInstance.GetProjectAreaByUUID(repo, ws.Owner.ItemId, monitor);
            }
            else if (ownerType.Equals(OwnerType.TEAM_AREA))
            {
                pawc = ProcessClient.DefaultInstance.GetProjectAreaForTeamArea(repo, ws.Owner.ItemId, monitor);
            }
            else
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Verbose, "WorkspaceEditorUtil.GetStreamWorkingCopy owner of a stream is " + ownerType);
                return streamWc;
            }
         
            streamWc = new StreamWorkingCopy(pawc, ws);
            return streamWc;
        }

           /// <summary>
           /// Maps the handle's TypeName to an OwnerType by exact string comparison against the
           /// three constants. Any other type name gives UNKNOWN.
           /// </summary>
           public static OwnerType GetOwnerType(IItemHandle dto)
        {
            if (dto.TypeName.Equals(WorkspaceEditorUtil.TEAM_AREA))
            {
                return OwnerType.TEAM_AREA;
            }
            else if (dto.TypeName.Equals(WorkspaceEditorUtil.PROJECT_AREA))
            {
                return OwnerType.PROJECT_AREA;
            }
            else if (dto.TypeName.Equals(WorkspaceEditorUtil.CONTRIBUTOR))
            {
                return OwnerType.CONTRIBUTOR;
            }

            return OwnerType.UNKNOWN;
        }
        /// <summary>
        /// Calls Rename on the first entry whose non-null ComponentId equals componentId. When no
        /// entry matches, the list is left unchanged.
        /// </summary>
        internal static void RenameComponent(WorkerThreadObservableCollection<ListBox_ComponentDetailItem> childList, string componentId, string newName)
        {
            ListBox_ComponentDetailItem component = null;
            foreach (ListBox_ComponentDetailItem item in childList)
            {
                if (item.ComponentId != null && item.ComponentId.Equals(componentId))
                {
                    component = item;
                    break;
                }
            }
            if (component != null)
            {
                component.Rename(newName);
            }
        }
    }
}
