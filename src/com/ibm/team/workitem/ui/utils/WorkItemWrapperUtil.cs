/*
 * Builds work-item wrapper objects for the UI from work-item DTOs fetched through the work item
 * client, and finds "start working" actions. Two GetWorkItemWrapper overloads scan the DTO's keyed
 * attribute array and pick out summary, numeric id, type, state, state group, owner item id and
 * project area item id. Type and state also get an icon location resolved against the repository.
 * One overload fills an existing wrapper and the other builds a new one; both then resolve the
 * project area through the process client when only its item id is known. GetWorkItemWrapperById
 * and GetWorkItemHistoryWrapper fetch the DTO first under a progress monitor.
 */
using System;
using com.ibm.team.process.common;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.workitem.client.internalimpl;
using com.ibm.team.workitem.rest.dto;
using com.ibm.team.workitem.common.query;
using com.ibm.team.workitem.common.wrapper;
using com.ibm.team.workitem.ui.explorer.attributes;
using com.ibm.team.workitem.ui.wrappers;
using com.ibm.team.process;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.workitem.query.rest.dto;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.workitem.ui.resources;


namespace com.ibm.team.workitem.ui.utils
{
    public class WorkItemWrapperUtil
    {

        /// <summary>
        /// Fills the caller's wiWrapper in place from workItem's attributes and returns that same
        /// instance. Fields whose keys are absent from the array keep whatever values the wrapper
        /// already had.
        /// </summary>
        public static WorkItemHistoryWrapper GetWorkItemWrapper(WorkItemDTO workItem, WorkItemHistoryWrapper wiWrapper, ITeamRepository repository, IProgressMonitor monitor)
        {
            var attArr = workItem.Attributes;
            // A null or empty attribute array skips the scan and goes straight to the project-area
            // lookup below.
            if (attArr != null && attArr.Length > 0)
            {
                for (int i = 0; i < attArr.Length; i++)
                {
                    var key = attArr[i].Key;

                    // Keys not listed here are ignored. Array order matters for stateGroup, which
                    // is applied only if State was already set, either by an earlier internalState
                    // entry or by the wrapper beforehand.
                    switch (key)
                    {
                        case "summary":
                            wiWrapper.Summary = ((ContentDTO)attArr[i].Value).Content;
                            break;
                        case "id":
                            var idUi = (UIItemDTO)attArr[i].Value;
                            if (idUi != null)
                            {
                                // The id arrives as text and is parsed to an int, so "42" becomes
                                // 42; text that is not a number makes int.Parse throw
                                // FormatException.
                                wiWrapper.Id = int.Parse(idUi.Id);
                            }
                            break;
                        case "workItemType":
                            var wiT = (UIItemDTO)attArr[i].Value;
                            if (wiT == null)
                            {
                                // Inside the for loop, continue moves on to the next attribute;
                                // nothing follows the switch, so this has the same effect as
                                // break.
                                continue;
                            }
                            // The icon URL is turned into an image location using the repository
                            // and monitor passed in.
                            var wiIUri = ImageLocationFetcher.GetImageLocation(wiT.IconUrl, repository, monitor);
                            wiWrapper.Type = new WorkItemType(wiT.Id, wiT.Label, wiIUri, null);
                            break;
                        case "internalState":
                            var itsUi = (UIItemDTO)attArr[i].Value;
                            if (itsUi == null)
                            {
                                continue;
                            }
                            var stateIUri = ImageLocationFetcher.GetImageLocation(itsUi.IconUrl, repository, monitor);
                            wiWrapper.State = new State(itsUi.Id, itsUi.Label, stateIUri, null);
                            break;
                        case "stateGroup":
                            // If stateGroup comes before internalState in the array and the
                            // wrapper had no prior state, the group value is dropped.
                            if (wiWrapper.State == null)
                            {
                                continue;
                            }
                            var stgpUi = (UIItemDTO)attArr[i].Value;
                            // The group id is parsed as an int, so "1" becomes 1.
                            wiWrapper.State.StateGroup = int.Parse(stgpUi.Id);
                            break;
                        case "owner":
                            var owner = (ContributorDTO)attArr[i].Value;
                            if (owner == null)
                            {
                                continue;
                            }
                            // Only the owner's item id is stored; no contributor object is
                            // resolved here.
                            wiWrapper.OwnerItemId = owner.ItemId;
                            break;
                        case "projectArea":
                            var pard = (UIItemDTO)attArr[i].Value;
                            if (pard != null)
                            {
                                // Kept as a string item id and turned into a project area object
                                // after the loop.
                                wiWrapper.ProjectAreaItemId = pard.Id;
                            }
                            break;
                    }
                }
            }

            // The process client is called only when no ProjectArea object is set yet and an item
            // id is known, so a reused wrapper that already has its area skips the lookup.
            if (wiWrapper.ProjectArea == null && wiWrapper.ProjectAreaItemId != null)
            {
                wiWrapper.ProjectArea = ProcessFactory.GetProcessClient().GetProjectAreaByUUID(repository, wiWrapper.ProjectAreaItemId, monitor);
            }
            return wiWrapper;
        }

        /// <summary>
        /// Convenience overload that uses the working copy's Parent repository for icon lookups and
        /// the project area lookup.
        /// </summary>
        public static WorkItemHistoryWrapper GetWorkItemWrapper(string itemId, WorkItemDTO workItem, ProjectAreaWorkingCopy projectArea, IProgressMonitor monitor)
        {
            return GetWorkItemWrapper(itemId, workItem, projectArea.Parent, monitor);
        }
        /// <summary>
        /// Runs the same attribute scan as the in-place overload, but collects the values into
        /// locals and builds a new wrapper. Missing attributes leave the defaults: null summary,
        /// owner and area ids, Id 0, and null type and state.
        /// </summary>
        public static WorkItemHistoryWrapper GetWorkItemWrapper(string itemId, WorkItemDTO workItem, ITeamRepository ParentRepo, IProgressMonitor monitor)
        {

            var attArr = workItem.Attributes;
            string Summary = null;
            int Id = 0;
            WorkItemType type = null;
            State state = null;
            string ownerItemId = null;
            string projAreaItemId = null;
            if (attArr != null && attArr.Length > 0)
            {
                for (int i = 0; i < attArr.Length; i++)
                {
                    var key = attArr[i].Key;

                    switch (key)
                    {
                        case "summary":
                            Summary = ((ContentDTO)attArr[i].Value).Content;
                            break;
                        case "id":
                            var idUi = (UIItemDTO)attArr[i].Value;
                            if (idUi != null)
                            {
                                Id = int.Parse(idUi.Id);
                            }
                            break;
                        case "workItemType":
                            var wiT = (UIItemDTO)attArr[i].Value;
                            if (wiT == null)
                            {
                                continue;
                            }
                            var wiIUri = ImageLocationFetcher.GetImageLocation(wiT.IconUrl, ParentRepo, monitor);
                            type = new WorkItemType(wiT.Id, wiT.Label, wiIUri, null);
                            break;
                        case "internalState":
                            var itsUi = (UIItemDTO)attArr[i].Value;
                            if (itsUi == null)
                            {
                                continue;
                            }
                            var stateIUri = ImageLocationFetcher.GetImageLocation(itsUi.IconUrl, ParentRepo, monitor);
                            state = new State(itsUi.Id, itsUi.Label, stateIUri, null);
                            break;
                        case "stateGroup":
                            // There is no earlier state here, so a stateGroup entry takes effect
                            // only if internalState came before it in the array.
                            if (state == null)
                            {
                                continue;
                            }
                            var stgpUi = (UIItemDTO)attArr[i].Value;
                            state.StateGroup = int.Parse(stgpUi.Id);
                            break;
                        case "owner":
                            var owner = (ContributorDTO)attArr[i].Value;
                            if (owner == null)
                            {
                                continue;
                            }
                            ownerItemId = owner.ItemId;
                            break;
                        case "projectArea":
                            var pard = (UIItemDTO)attArr[i].Value;
                            if (pard != null)
                            {
                                projAreaItemId = pard.Id;
                            }
                            break;
                    }
                }
            }

            // Item id, summary, numeric id and repository go through the constructor; the
            // remaining values are assigned as properties afterwards.
            var wr = new WorkItemHistoryWrapper(itemId, Summary, Id, ParentRepo);
            wr.OwnerItemId = ownerItemId;
            wr.ProjectAreaItemId = projAreaItemId;
            wr.State = state;
            wr.Type = type;

            // The project area is looked up when the new wrapper has no ProjectArea and an item id
            // was found in the attributes.
            if (wr.ProjectArea == null && wr.ProjectAreaItemId != null)
            {
                wr.ProjectArea = ProcessFactory.GetProcessClient().GetProjectAreaByUUID(ParentRepo, wr.ProjectAreaItemId, monitor);
            }
            return wr;
        }



        /// <summary>
        /// Retrieves the Action Value under the 'Actions' Attribute that has the Startworking flag set
        /// </summary>
        /// <param name="projectArea"></param>
        /// <param name="typeID"></param>
        /// <returns></returns>
        internal static string GetStartActionID(ProjectAreaWorkingCopy projectArea, string typeID, string stateID)
        {
            // get a list of the actions that are available for the type and state
            var arrActions = WorkItemClient.DefaultInstance
                .GetValues(projectArea, typeID, "actionValues", null, null, stateID, null, monitor: null);

            // GetValues with "actionValues" returns the actions for this type and state; a null or
            // empty result falls through to return null.
            if (arrActions != null && arrActions.Length > 0)
            {
                // loop through the returned actions to find the start working one
                foreach (var action in arrActions)
                {
                    // Matches an id ending in "StartWorking" without regard to case, using the
                    // current culture because the culture argument is null; for example, an id
                    // ending "startworking" matches.
                    if (action.Id.EndsWith("StartWorking", true, null))
                    {
                        return action.Id;
                    }
                    else
                    {
                        // If the id does not match, the label is tested for the suffix "Start
                        // Working" with a space. The first action in array order that passes
                        // either test wins.
                        if (action.Label.EndsWith("Start Working", true, null))
                        {
                            return action.Id;
                        }
                    }
                }
            }
            return null;
        }


        /// <summary>
        /// Uses the same case-insensitive suffix test as GetStartActionID's id check; a null value
        /// gives false.
        /// </summary>
        internal static bool IsStartWorkingTrue(string actionvalue)
        {
            if (actionvalue != null && actionvalue.EndsWith("StartWorking", true, null))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns a WorkItemWrapper for the given ID
        /// </summary>
        /// <param name="repository"></param>
        /// <param name="workItemId"></param>
        /// <param name="monitor"></param>
        /// <returns></returns>
        public static WorkItemWrapper GetWorkItemWrapperById(ITeamRepository repository, string workItemId, IProgressMonitor monitor)
        {
            try
            {
                // Null inputs return null before any progress work is begun.
                if (repository == null || workItemId == null)
                {
                    return null;
                }

                // BeginWork returns the monitor that is actually used afterwards; all 100 units go
                // to the fetch's sub-monitor.
                monitor = ProgressMonitorUtil.BeginWork(monitor, WorkItemUILibraryResources.WorkItemDetailsFetch, 100);

                //It may be that a work item selected is move and this may be the reason that it is null
                var workItem = WorkItemClient.DefaultInstance.GetWorkItemById(workItemId, repository, reportableOnly: false,
                                                                                resolvedDate: false, startDate: false,
                                                                                targetDate: false, monitor: new SubProgressMonitor(monitor, 100));

                // A work item that is not found yields null rather than a wrapper.
                if (workItem == null)
                {
                    return null;
                }

                // This wrapper holds only the repository URI, item id and numeric id; no
                // attributes are parsed.
                var wrapper = new WorkItemWrapper(repository.ConnectionInfo.RepositoryURI, workItem.ItemId, workItem.Id);

                return wrapper;
            }
            finally
            {
                // Done runs on whichever monitor the variable holds, whether the fetch returned a
                // value, returned null or threw.
                monitor.Done();
            }
        }

        /// <summary>
        /// Returns a WorkItemHistoryWrapper for the given item ID
        /// </summary>
        /// <param name="repository"></param>
        /// <param name="workItemItemId"></param>
        /// <param name="monitor"></param>
        /// <returns></returns>
        public static WorkItemHistoryWrapper GetWorkItemHistoryWrapper(ITeamRepository repository, string workItemItemId, IProgressMonitor monitor)
        {
            try
            {
                if (repository == null || workItemItemId == null)
                {
                    return null;
                }
                monitor = ProgressMonitorUtil.BeginWork(monitor, WorkItemUILibraryResources.WorkItemDetailsFetch, 100);

                //It may be that a work item selected is move and this may be the reason that it is null
                var workItem = WorkItemClient.DefaultInstance.GetWorkItem(workItemItemId, repository, reportableOnly: true,
                                                                        resolvedDate: false, startDate: false,
                                                                        targetDate: false, monitor: new SubProgressMonitor(monitor, 100));



                if (workItem == null)
                {
                    return null;
                }
                // Icon lookups during attribute parsing report to a further sub-monitor of 20
                // units.
                var wrapper = GetWorkItemWrapper(workItem.ItemId, workItem, repository, new SubProgressMonitor(monitor, 20));

                return wrapper;
            }
            finally
            {
                monitor.Done();
            }
        }
    }
}
