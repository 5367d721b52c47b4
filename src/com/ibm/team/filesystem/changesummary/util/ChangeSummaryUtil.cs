/*
 * Builds the data behind a change summary view for a set of change sets. It fetches the
 * consolidated changes report, follows each component's NextPageDescriptor to merge the remaining
 * pages, and requests parent paths per component. It then parses both reports into the
 * ConsolidatedChangeSetsParseResult held on the ChangeSummaryViewModel and turns that result into
 * a sorted tree of component, parent and item entries. Each step reads what earlier steps left on
 * the model: the report, then the path reports, then the parse result. Other helpers run
 * operations with status-bar progress, validate input, pick a default workspace, sort changes by
 * date, open a compare editor and do WPF tree and dispatcher work.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Threading;
using System.Threading;
using System.Diagnostics;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;

using com.ibm.team.repository.client;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.common.transport;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.common.rest;
using com.ibm.team.filesystem.changesummary.resources;
using com.ibm.team.filesystem.changesummary.view;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.changesummary.data;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.changesummary.ui;
using com.ibm.team.filesystem.changeset.ui;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.filesystem.client.operations;
using Microsoft.VisualStudio.Shell;

namespace com.ibm.team.filesystem.changesummary.util
{
    /// <summary>
    /// All members are static, so no state lives in the class; callers pass the view model or
    /// parameter objects that carry data from one step to the next.
    /// </summary>
    public class ChangeSummaryUtil
    {
        #region Constants and Static Variables
        /// <summary>
        /// Change-kind bit flags. Each non-zero value is a distinct power of two, so several kinds
        /// can share one int through bitwise OR and be tested with AND. For example MODIFY|RENAME
        /// is 6, and 6 &amp; RENAME is 4, which is non-zero.
        /// </summary>
        public static readonly int NONE = 0;
        public static readonly int ADD = 1;
        public static readonly int MODIFY = 2;
        public static readonly int RENAME = 4;
        public static readonly int REPARENT = 8;
        public static readonly int DELETE = 16;

        /// <summary>
        /// Item type strings are matched against handle ItemType values with exact, case-sensitive
        /// String.Equals.
        /// </summary>
        public static readonly String ITEM_TYPE_FILE = "FileItem";
        public static readonly String ITEM_TYPE_FOLDER = "Folder";
        public static readonly String ITEM_TYPE_SYMLINK = "SymbolicLink";

        /** SCM imposed limit on no. of change sets */
        public static readonly int MAX_CHANGE_SETS_ALLOWED = 2048;
        #endregion

        #region GetCRs
        /// <summary>
        /// Requests the first page (descriptor 0) of the consolidated report in one client call
        /// covering every change set id in the model's CsId2CsWrapperMap. Returns null and logs
        /// when the input, its model or the repository URI is missing. A component report in the
        /// result with a positive NextPageDescriptor still has pages to fetch, which
        /// GetCompleteConsolidatedChangesReport does.
        /// </summary>
        public static ScmConsolidatedChangesReport GetConsolidatedChangesReport(ParmsGetConsolidatedChangesReport input, IProgressMonitor monitor)
        {
            if (input == null || input.Model == null || String.IsNullOrEmpty(input.Model.RepositoryURI))
            {
                RTCTrace.Msg(TraceLevel.Error, "ChangeSummaryUtil.GetConsolidatedChangesReport(): Invalid input or null repository");
                return null;
            }
            // A null monitor is replaced so the Subtask assignment and the SubProgressMonitor
            // below never work on null.
            if (monitor == null)
            {
                monitor = new NullProgressMonitor();
            }
            monitor.Subtask = ChangeSummaryViewResources.GettingConsolidatedChangesInformation;

            // The map's keys are copied into an array because the client takes String[]; an empty
            // map sends an empty array.
            List<String> changeSetIds = new List<String>(input.Model.CsId2CsWrapperMap.Keys);
            String[] csIds = changeSetIds.ToArray();

            // Page descriptor 0 asks for the first page. The sub-monitor is allotted 40 units of
            // the parent monitor's work.
            return ScmClient.DefaultInstance.GetConsolidatedChangesReport(input.Repository, csIds, 0, new SubProgressMonitor(monitor, 40));
        }

        /// <summary>
        /// Fills in the pages the first request left out. For each component report in
        /// model.ConsolidatedChangesReport with a positive NextPageDescriptor, it looks up that
        /// component's change set ids in ComponentId2CsIdMap and fetches all later pages through
        /// GetConsolidatedChangesReportPage. Those pages are merged into the component report with
        /// ConsolidateCompReport. The same top-level report object that the model holds is
        /// returned, so the model reflects the merge. model.ConsolidatedChangesReport must already
        /// be set, because it is read without a null check.
        /// </summary>
        public static ScmConsolidatedChangesReport GetCompleteConsolidatedChangesReport(ParmsGetConsolidatedChangesReport input, IProgressMonitor monitor)
        {
            if (input == null || input.Model == null || String.IsNullOrEmpty(input.Model.RepositoryURI))
            {
                RTCTrace.Msg(TraceLevel.Error, "ChangeSummaryUtil.GetConsolidatedChangesReport(): Invalid input or null repository");
                return null;
            }
            if (monitor == null)
            {
                monitor = new NullProgressMonitor();
            }
            monitor.Subtask = ChangeSummaryViewResources.GettingConsolidatedChangesInformation;

            ScmConsolidatedChangesReport consolidatedChangesReport = input.Model.ConsolidatedChangesReport;
            // A report with null or empty Reports is returned unchanged.
            if (consolidatedChangesReport.Reports != null && consolidatedChangesReport.Reports.Length > 0)
            {
                List<String> csIds;
                ScmConsolidatedChangesComponentReport consolidatedSubReport;

                foreach (ScmConsolidatedChangesComponentReport compReport in consolidatedChangesReport.Reports)
                {
                    // A positive NextPageDescriptor marks more pages for this component. Zero or a
                    // negative value leaves the report as it is.
                    if (compReport.NextPageDescriptor > 0)
                    {
                        csIds = null;
                        // TryGetValue leaves csIds null for an unknown component. The check below
                        // treats null like an empty list, so that component is not paged further.
                        input.Model.ComponentId2CsIdMap.TryGetValue(compReport.ComponentId, out csIds);
                        if (csIds != null && csIds.Count > 0)
                        {
                            // The recursion has already merged every later page into the returned
                            // sub-report, so this one merge appends all the remaining item changes
                            // and parent infos.
                            consolidatedSubReport = GetConsolidatedChangesReportPage(input, compReport.ComponentId, csIds.ToArray(), compReport.NextPageDescriptor, monitor);
                            ConsolidateCompReport(compReport, consolidatedSubReport);
                        }
                    }
                }
            }

            return consolidatedChangesReport;
        }

        /// <summary>
        /// Fetches the page for pageDescriptor and, recursively, every page after it. It returns a
        /// single report for componentId with all of them merged. Returns null for a descriptor of
        /// zero or less. The response may carry reports for several components, so only the one
        /// whose ComponentId matches is kept. Example: descriptor 5 returns a page whose next
        /// descriptor is 9. The recursive call fetches 9, whose next is 0, merges 9 into the report
        /// for 5, and returns it; the caller then merges that report into the first page.
        /// </summary>
        private static ScmConsolidatedChangesComponentReport GetConsolidatedChangesReportPage(ParmsGetConsolidatedChangesReport input, String componentId, String[] csIds, int pageDescriptor, IProgressMonitor monitor)
        {
            // Ends the recursion once a page reports no successor.
            if (pageDescriptor <= 0)
            {
                return null;
            }

            // Returned as is when no report for componentId is found in the response.
            ScmConsolidatedChangesComponentReport compReport = new ScmConsolidatedChangesComponentReport();

            ScmConsolidatedChangesReport consolidatedChangesReport = ScmClient.DefaultInstance.GetConsolidatedChangesReport(input.Repository, csIds, pageDescriptor, new SubProgressMonitor(monitor, 40));
            foreach (ScmConsolidatedChangesComponentReport compReport2 in consolidatedChangesReport.Reports)
            {
                // Null entries are skipped. Component ids are matched with case-sensitive Equals.
                if (compReport2 != null && compReport2.ComponentId.Equals(componentId))
                {
                    ScmConsolidatedChangesComponentReport consolidatedSubReport = null;

                    // The recursion runs before the merge, so deeper pages are combined first and
                    // the whole chain collapses into compReport2.
                    if (compReport2.NextPageDescriptor > 0)
                    {
                        consolidatedSubReport = GetConsolidatedChangesReportPage(input, componentId, csIds, compReport2.NextPageDescriptor, monitor);
                    }

                    compReport = compReport2;
                    if (consolidatedSubReport != null)
                    {
                        ConsolidateCompReport(compReport, consolidatedSubReport);
                    }
                    // Only the first matching component report is used.
                    break;
                }
            }

            return compReport;
        }

        /// <summary>
        /// Appends a later page onto an earlier report. Item changes and parent infos are
        /// concatenated with the earlier entries first, and inaccessible counts are added together.
        /// Complete and NextPageDescriptor are taken from the later page, so the merged report
        /// shows where paging ended. For example, counts 2 and 3 give 5, and a later descriptor of
        /// 0 leaves the merged report with no further pages. ChangeSetInfos and other fields keep
        /// the earlier report's values.
        /// </summary>
        private static void ConsolidateCompReport(ScmConsolidatedChangesComponentReport compReport, ScmConsolidatedChangesComponentReport consolidatedSubReport)
        {
            compReport.Complete = consolidatedSubReport.Complete;
            compReport.InaccessibleCount += consolidatedSubReport.InaccessibleCount;
            compReport.NextPageDescriptor = consolidatedSubReport.NextPageDescriptor;

            // New arrays are built because arrays cannot grow. The merged array replaces the old
            // one on compReport.
            List<ScmConsolidatedItemChanges> itemChangesList = new List<ScmConsolidatedItemChanges>();
            itemChangesList.AddRange(compReport.ItemChanges);
            itemChangesList.AddRange(consolidatedSubReport.ItemChanges);
            compReport.ItemChanges = itemChangesList.ToArray();

            List<ScmConsolidatedParentInfo> parentInfoList = new List<ScmConsolidatedParentInfo>();
            parentInfoList.AddRange(compReport.ParentInfos);
            parentInfoList.AddRange(consolidatedSubReport.ParentInfos);
            compReport.ParentInfos = parentInfoList.ToArray();
        }

        /// <summary>
        /// Requests parent paths for every component report in the model's consolidated report,
        /// with one client call per component, using the given context id and context type. If one
        /// component fails extraction or gets a null reply, the whole method returns null and the
        /// paths already fetched are discarded. On success the list holds one path report per
        /// component, in the order of Reports.
        /// </summary>
        public static List<ScmConsolidatedChangeSetsPathReport> GetConsolidatedChangesPathReport(ParmsGetConsolidatedChangesPathReport param, IProgressMonitor monitor)
        {
            // ContextId must be non-empty. ContextTypeId is not checked and is passed through as
            // given.
            if (param == null || param.Model == null || param.Model.ConsolidatedChangesReport == null ||
                param.Model.ConsolidatedChangesReport.Reports == null || param.Model.ConsolidatedChangesReport.Reports.Length <= 0 ||
                String.IsNullOrEmpty(param.Model.RepositoryURI) || String.IsNullOrEmpty(param.ContextId))
            {
                RTCTrace.Msg(TraceLevel.Error, "ChangeSummaryUtil.GetConsolidatedChangesPathReport(): Invalid input or null repository");
                return null;
            }
            if (monitor == null)
            {
                monitor = new NullProgressMonitor();
            }

            List<ScmConsolidatedChangeSetsPathReport> pathReports = new List<ScmConsolidatedChangeSetsPathReport>();
            monitor.Subtask = ChangeSummaryViewResources.GettingConsolidatedChangesPathInformation;

            String contextTypeId = param.ContextTypeId;
            String contextId = param.ContextId;

            foreach (ScmConsolidatedChangesComponentReport consolidatedCSReport in param.Model.ConsolidatedChangesReport.Reports)
            {
                String[] parentIds = null;
                String[] csIds = null;
                String[] changedParentIds = null;

                // Extraction returns false only for a null report, or for one that has item
                // changes but no change set infos.
                if (!ExtractParentPathInputInfo(consolidatedCSReport, out parentIds, out changedParentIds, out csIds))
                {
                    RTCTrace.Msg(TraceLevel.Error, String.Format("ChangeSummaryUtil.GetConsolidatedChangesPathReport(): Error while extracting the parent path input info for the component {0}", consolidatedCSReport.ComponentName));
                    return null;
                }

                ScmConsolidatedChangeSetsPathReport childPathReport = null;

                // Each component's request is allotted 10 units of the parent monitor's work.
                childPathReport = ScmClient.DefaultInstance.GetConsolidatedParentPaths(param.Repository, changedParentIds, parentIds, csIds, contextId, new SubProgressMonitor(monitor, 10), contextTypeId);
                if (childPathReport == null)
                {
                    RTCTrace.Msg(TraceLevel.Error, "ChangeSummaryUtil.GetConsolidatedChangesPathReport(): Null parent path report returned. Returning null");
                    return null;
                }

                pathReports.Add(childPathReport);
            }

            return pathReports;
        }
        #endregion

        #region Parsing of CRs
        /// <summary>
        /// Checks that the model holds a non-empty consolidated report and a repository URI. It
        /// then hands that report to a new ConsolidatedChangeSetsReportParser and returns the parse
        /// result, or null on invalid input. The monitor only gets a subtask label, because the
        /// parser call takes no monitor.
        /// </summary>
        public static ConsolidatedChangeSetsParseResult ParseConsolidatedChangesReport(ParmsParseConsolidatedChangesReport param, IProgressMonitor monitor)
        {
            if (param == null || param.Model == null || param.Model.ConsolidatedChangesReport == null ||
                param.Model.ConsolidatedChangesReport.Reports == null || param.Model.ConsolidatedChangesReport.Reports.Length <= 0 ||
                String.IsNullOrEmpty(param.Model.RepositoryURI))
            {
                RTCTrace.Msg(TraceLevel.Error, "ChangeSummaryUtil.ParseConsolidatedChangesReport(): Invalid input or null repository");
                return null;
            }
            if (monitor == null)
            {
                monitor = new NullProgressMonitor();
            }
            monitor.Subtask = ChangeSummaryViewResources.ParsingConsolidatedChangesInformation;

            ConsolidatedChangeSetsReportParser parser = new ConsolidatedChangeSetsReportParser();

            return parser.ParseConsolidatedChangesReport(param.Model.ConsolidatedChangesReport);
        }

        /// <summary>
        /// Resolves parent paths into the model's existing parse result, so
        /// model.ConsolidatedChangeSetsParseResult must already be set. It first moves every parent
        /// id held in the path-related maps into UnresolvedParentIds, without duplicates, and
        /// clears those maps, so a repeated run starts with nothing resolved. Each path report is
        /// then parsed against its component report. Null path reports and unknown components are
        /// skipped with a log. A parser failure stops the loop and returns false, leaving the maps
        /// partly filled.
        /// </summary>
        public static Boolean ParseConsolidatedChangesPathReport(ParmsParseConsolidatedChangesPathReport param, IProgressMonitor monitor)
        {
            if (param == null || param.Model == null || param.Model.ConsolidatedChangesPathReports == null || String.IsNullOrEmpty(param.Model.RepositoryURI))
            {
                RTCTrace.Msg(TraceLevel.Error, "ChangeSummaryUtil.ParseConsolidatedChangesPathReport(): Invalid input or null repository");
                return false;
            }
            if (monitor == null)
            {
                monitor = new NullProgressMonitor();
            }
            monitor.Subtask = ChangeSummaryViewResources.ResolvingParentPathInformation;

            //First, move exsiting unresolved Parent Ids to the Unresolved list
            foreach (String linefixId in param.Model.ConsolidatedChangeSetsParseResult.ParentId2ParentPathInfoMap.Keys)
            {
                if (!param.Model.ConsolidatedChangeSetsParseResult.UnresolvedParentIds.Contains(linefixId))
                {
                    param.Model.ConsolidatedChangeSetsParseResult.UnresolvedParentIds.Add(linefixId);
                }
            }
            //Clear all the other related maps
            param.Model.ConsolidatedChangeSetsParseResult.ParentId2ParentPathInfoMap.Clear();

            // Ids that already had a resolved path also go back to the unresolved list. Only the
            // parser can resolve them again from the new path reports.
            foreach (String parentId in param.Model.ConsolidatedChangeSetsParseResult.ParentId2ParentPathMap.Keys)
            {
                if (!param.Model.ConsolidatedChangeSetsParseResult.UnresolvedParentIds.Contains(parentId))
                {
                    param.Model.ConsolidatedChangeSetsParseResult.UnresolvedParentIds.Add(parentId);
                }
            }
            param.Model.ConsolidatedChangeSetsParseResult.ParentId2ParentPathMap.Clear();

            foreach (String linefixId in param.Model.ConsolidatedChangeSetsParseResult.ParentId2ConsolidatedChangesComponentReportMap.Keys)
            {
                if (!param.Model.ConsolidatedChangeSetsParseResult.UnresolvedParentIds.Contains(linefixId))
                {
                    param.Model.ConsolidatedChangeSetsParseResult.UnresolvedParentIds.Add(linefixId);
                }
            }
            param.Model.ConsolidatedChangeSetsParseResult.ParentId2ConsolidatedChangesComponentReportMap.Clear();
            // This map is emptied without adding its keys to the unresolved list.
            param.Model.ConsolidatedChangeSetsParseResult.ComponentId2ParentPathInfoMap.Clear();

            // One parser serves every path report. Each call writes into the shared parse result
            // passed to it.
            ConsolidatedChangeSetsReportParser parser = new ConsolidatedChangeSetsReportParser();

            foreach (ScmConsolidatedChangeSetsPathReport pathReport in param.Model.ConsolidatedChangesPathReports)
            {
                if (pathReport == null)
                {
                    RTCTrace.Msg(TraceLevel.Error, "ChangeSummaryUtil.ParseConsolidatedChangesPathReport(): Invalid path report; skipping");
                    continue;
                }
                // Path reports are paired with component reports through
                // ComponentId2ConsolidatedChangesComponentReportMap. A path report whose component
                // is not in that map cannot be paired and is skipped.
                if (!param.Model.ConsolidatedChangeSetsParseResult.ComponentId2ConsolidatedChangesComponentReportMap.ContainsKey(pathReport.ComponentId))
                {
                    RTCTrace.Msg(TraceLevel.Error, String.Format("ChangeSummaryUtil.ParseConsolidatedChangesPathReport(): Component not found; id = {0}; skipping", pathReport.ComponentId));
                    continue;
                }

                ScmConsolidatedChangesComponentReport consolidatedCSReport = param.Model.ConsolidatedChangeSetsParseResult.ComponentId2ConsolidatedChangesComponentReportMap[pathReport.ComponentId];

                // Processing stops at the first parse failure, so later path reports are not
                // parsed.
                if (!parser.ParseConsolidatedChangesPathReport(param.Model.ConsolidatedChangeSetsParseResult, consolidatedCSReport, pathReport))
                {
                    RTCTrace.Msg(TraceLevel.Error, String.Format("ChangeSummaryUtil.ParseConsolidatedChangesPathReport(): Error while parsing the path report for Component id = {0}; returning", pathReport.ComponentId));
                    return false;
                }
            }

            return true;
        }
        #endregion

        #region Data Model Building
        /// <summary>
        /// Runs an operation through an OperationRunner whose progress shows on the Visual Studio
        /// status bar. When bSynchronize is false, it returns whatever runner.Run returns, and
        /// completion arrives only through the completed callback. When it is true, the runner is
        /// set to blocking and the method polls every 500 ms until its wrapping callback has run.
        /// It then returns the result that callback received. The caller's completed delegate
        /// always runs before this method returns.
        /// </summary>
        public static R DoOperation<P, R>(Dispatcher dispatcher, String title, Boolean bSynchronize, P parameter, OperationRunner<P, R>.RunWithProgress run, OperationRunner<P, R>.RunCompleted completed)
            where P : class
        {
            VsStatusbarProgressViewer viewer = new VsStatusbarProgressViewer(dispatcher, title);
            OperationRunner<P, R> runner = new OperationRunner<P, R>(viewer);

            if (bSynchronize)
            {
                // These locals are captured by the anonymous delegate. This lets the callback
                // signal completion and pass the result back to this frame.
                Boolean syncObj = false;
                Object result = null;

                runner.IsBlocking = true;
                runner.Run(run, parameter,
                           delegate(P p, R r, Boolean cancelled, Exception e)
                           {
                               // The caller's handler runs before the flag is set, so the method
                               // returns only after that handler has finished.
                               completed(p, r, cancelled, e);
                               result = r;
                               syncObj = true;
                               return;
                           });

                // The loop ends only once the callback has set syncObj.
                while (!syncObj)
                {
                    RTCTrace.Msg(TraceLevel.Error, String.Format("ChangeSummaryUtil.DoOperation(): Waiting for operation {0} to complete", title));
                    Thread.Sleep(500); //0.5 sec
                }

                // The result is stored as Object and cast back to R for the return.
                return (R)result;
            }
            else
            {
                runner.IsBlocking = false;
                return runner.Run(run, parameter, completed);
            }
            
        }

        /// <summary>
        /// Maps a parent entry to its component wrapper in two lookups. The parent item id gives a
        /// component report through ParentId2ConsolidatedChangesComponentReportMap, and that
        /// report's ComponentId gives the wrapper. Returns null for invalid input, an unknown
        /// parent id or a null report in the map. The second lookup uses the indexer, so the
        /// component id must be a key of ComponentId2ComponentWrapperMap.
        /// </summary>
        public static ComponentWrapper GetComponentWrapperFromParentEntry(ChangeSummaryViewModel model, ChangeSummaryParentEntry parentEntry)
        {
            if (model == null || model.ConsolidatedChangeSetsParseResult == null || model.ComponentId2ComponentWrapperMap == null ||
                model.ComponentId2ComponentWrapperMap.Count <= 0 || parentEntry == null)
            {
                RTCTrace.Msg(TraceLevel.Error, "ChangeSummaryUtil.GetComponentWrapperFromParentEntry(): Invalid input");
                return null;
            }

            if (model.ConsolidatedChangeSetsParseResult.ParentId2ConsolidatedChangesComponentReportMap.ContainsKey(parentEntry.ItemId))
            {
                ScmConsolidatedChangesComponentReport consolidatedChangesComponentReport = model.ConsolidatedChangeSetsParseResult.ParentId2ConsolidatedChangesComponentReportMap[parentEntry.ItemId];
                if (consolidatedChangesComponentReport != null)
                {
                    return model.ComponentId2ComponentWrapperMap[consolidatedChangesComponentReport.ComponentId];
                }
            }

            return null;
        }

        /// <summary>
        /// Finds the component wrapper for an item entry. It first tries the change set of the
        /// first review entry. Failing that, it looks up the item's PathItemId as a parent id in
        /// the same two maps GetComponentWrapperFromParentEntry uses. Returns null for invalid
        /// input or when neither route yields a wrapper.
        /// </summary>
        public static ComponentWrapper GetComponentWrapperFromItemEntry(ChangeSummaryViewModel model, ChangeSummaryItemEntry itemEntry)
        {
            if (model == null || model.ConsolidatedChangeSetsParseResult == null || model.ComponentId2ComponentWrapperMap == null ||
                model.ComponentId2ComponentWrapperMap.Count <= 0 || itemEntry == null)
            {
                RTCTrace.Msg(TraceLevel.Error, "ChangeSummaryUtil.GetComponentWrapperFromItemEntry(): Invalid input");
                return null;
            }

            if (itemEntry.ReviewEntries != null && itemEntry.ReviewEntries.Length > 0)
            {
                //First look up from the CSWrapper map since it has additional state info like isDeliver, etc
                String changeSetId = itemEntry.ReviewEntries[0].ItemId;
                // This is an indexer lookup, so the first review entry's change set id must be a
                // key of CsId2CsWrapperMap.
                ChangeSetWrapper csWrapper = model.CsId2CsWrapperMap[changeSetId];

                // A non-null wrapper's ComponentWrapper is returned even when that is null. The
                // PathItemId route is used only when the stored wrapper is null or there are no
                // review entries.
                if (csWrapper != null)
                {
                    return csWrapper.ComponentWrapper;
                }
            }

            if(model.ConsolidatedChangeSetsParseResult.ParentId2ConsolidatedChangesComponentReportMap.ContainsKey(itemEntry.PathItemId))
            {
                ScmConsolidatedChangesComponentReport consolidatedChangesComponentReport = model.ConsolidatedChangeSetsParseResult.ParentId2ConsolidatedChangesComponentReportMap[itemEntry.PathItemId];
                if (consolidatedChangesComponentReport != null)
                {
                    return model.ComponentId2ComponentWrapperMap[consolidatedChangesComponentReport.ComponentId];
                }
            }

            return null;
        }

        /// <summary>
        /// Builds three de-duplicated id arrays from a component report: the ids of its parent
        /// infos, the ids of item changes whose handle type is ITEM_TYPE_FOLDER, and the ids of its
        /// change set infos. Null entries and empty ids are skipped with a warning. It returns
        /// false only for a null report, or for one with item changes but no change set infos. A
        /// report with no item changes or no parent infos still returns true, with the matching
        /// arrays empty. The outputs are reset to null first, so each has a value on every return
        /// path.
        /// </summary>
        public static bool ExtractParentPathInputInfo(ScmConsolidatedChangesComponentReport consolidatedCSReport, out String[] parentIds, out String[] changeSetIds, out String[] changedParentIds)
        {
            parentIds = null;
            changeSetIds = null;
            changedParentIds = null;

            if (consolidatedCSReport == null)
            {
                RTCTrace.Msg(TraceLevel.Error, "ChangeSummaryUtil.ExtractParentPathInputInfo(): Invalid input");
                return false;
            }
            // With no item changes only an error is logged, and the change set infos are not
            // checked. Execution continues.
            if (consolidatedCSReport.ItemChanges == null || consolidatedCSReport.ItemChanges.Length <= 0)
            {
                RTCTrace.Msg(TraceLevel.Error, "ChangeSummaryUtil.ExtractParentPathInputInfo(): Invalid item changes infos");
            }
            else if (consolidatedCSReport.ChangeSetInfos == null || consolidatedCSReport.ChangeSetInfos.Length <= 0)
            {
                RTCTrace.Msg(TraceLevel.Error, "ChangeSummaryUtil.ExtractParentPathInputInfo(): Invalid change set infos");
                return false;
            }
            // Missing parent infos only produce a warning. parentIds then comes out as an empty
            // array.
            if (consolidatedCSReport.ParentInfos == null || consolidatedCSReport.ParentInfos.Length <= 0)
            {
                RTCTrace.Msg(TraceLevel.Warning, "ChangeSummaryUtil.ExtractParentPathInputInfo(): Invalid parent infos");
            }

            List<String> parentIdList = new List<String>();
            // The null test sits in the loop condition, so a null ParentInfos array simply runs no
            // iterations.
            for (int i = 0; (consolidatedCSReport.ParentInfos != null) && (i < consolidatedCSReport.ParentInfos.Length); i++)
            {
                ScmConsolidatedParentInfo pInfo = consolidatedCSReport.ParentInfos[i];
                if (pInfo == null)
                {
                    RTCTrace.Msg(TraceLevel.Warning, "ChangeSummaryUtil.ExtractParentPathInputInfo(): parent info is null");
                    continue;
                }

                // List.Contains keeps the first occurrence of each id and preserves the order of
                // first appearance.
                if (!String.IsNullOrEmpty(pInfo.ItemId) && !parentIdList.Contains(pInfo.ItemId))
                {
                    parentIdList.Add(pInfo.ItemId);
                }
            }
            parentIds = parentIdList.ToArray();

            List<String> changedParentIdList = new List<String>();
            if (consolidatedCSReport.ItemChanges != null)
            {
                foreach (ScmConsolidatedItemChanges itemChanges in consolidatedCSReport.ItemChanges)
                {
                    if (itemChanges == null || itemChanges.Handle == null)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "ChangeSummaryUtil.ExtractParentPathInputInfo(): item change or its handle is null");
                        continue;
                    }
                    if (String.IsNullOrEmpty(itemChanges.Handle.ItemId))
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "ChangeSummaryUtil.ExtractParentPathInputInfo(): item change's item id is invalid");
                        continue;
                    }
                    // Only item changes whose type equals the folder string go into
                    // changedParentIds, which is separate from parentIds.
                    if (itemChanges.Handle.ItemType.Equals(ITEM_TYPE_FOLDER) && !changedParentIdList.Contains(itemChanges.Handle.ItemId))
                    {
                        changedParentIdList.Add(itemChanges.Handle.ItemId);
                    }
                }
            }
            changedParentIds = changedParentIdList.ToArray();

            List<String> changeSetIdList = new List<String>();
            // The empty-array fallback is reached only when there are also no item changes. It
            // lets such a report return an empty array.
            foreach (ScmConsolidatedChangeSetInfo csInfo in (consolidatedCSReport.ChangeSetInfos ?? new ScmConsolidatedChangeSetInfo[0]))
            {
                if (csInfo == null)
                {
                    RTCTrace.Msg(TraceLevel.Warning, "ChangeSummaryUtil.ExtractParentPathInputInfo(): change set info is null");
                    continue;
                }
                if (!String.IsNullOrEmpty(csInfo.ItemId) && !changeSetIdList.Contains(csInfo.ItemId))
                {
                    changeSetIdList.Add(csInfo.ItemId);
                }
            }
            changeSetIds = changeSetIdList.ToArray();

            return true;
        }

        /// <summary>
        /// Picks a default target workspace id for the given components from the cached sync view.
        /// For each tracked workspace component listed in componentIds, it first considers that
        /// component's incoming target, if the target is in this repository and IsRemote holds. It
        /// then considers the workspace itself, if that is in this repository and IsLocal holds. A
        /// stream match returns at once. Otherwise each match overwrites the last, so the last
        /// non-stream match wins. workspaceName changes together with the id, and the method
        /// returns null with an empty name when nothing matched. Example: a local non-stream match
        /// in workspace A followed by a remote stream target in workspace B returns B's target.
        /// </summary>
        public static String GetDefaultWorkspaceInfo(ITeamRepository repository, List<String> componentIds, out String workspaceName)
        {
            workspaceName = String.Empty;

            if (componentIds == null || componentIds.Count <= 0 || repository == null)
            {
                RTCTrace.Msg(TraceLevel.Error, "ChangeSummaryUtil.GetDefaultWorkspaceInfo(): Invalid input");
                return null;
            }

            SyncViewDTO syncViewDTO = SyncCache.Instance.CurrentSyncCache.GetSyncView();
            // Returns null without searching when the sync view tracks no workspaces.
            if (syncViewDTO == null || syncViewDTO.Workspaces == null || syncViewDTO.Workspaces.Length <= 0)
            {
                RTCTrace.Msg(TraceLevel.Error, "ChangeSummaryUtil.GetDefaultWorkspaceInfo(): SyncView is Null or no workspaces tracked; returning");
                return null;
            }

            String defaultTargetWorkspaceId = null;
            foreach (WorkspaceSyncDTO wsDTO in syncViewDTO.Workspaces)
            {
                // Workspaces without components are skipped instead of ending the search.
                if (wsDTO == null || wsDTO.Components == null || wsDTO.Components.Length <= 0)
                {
                    RTCTrace.Msg(TraceLevel.Warning, "ChangeSummaryUtil.GetDefaultWorkspaceInfo(): Invalid workspace or no components; skipping");
                    continue;
                }
                foreach (ComponentSyncDTO csDTO in wsDTO.Components)
                {
                    if (csDTO != null && componentIds.Contains(csDTO.ComponentItemId))
                    {
                        //First look for Remote Targets
                        if (String.Compare(csDTO.TargetIncomingRepositoryId, repository.RepositoryId) == 0 && IsRemote(csDTO))
                        {
                            RTCTrace.Msg(TraceLevel.Info, String.Format("ChangeSummaryUtil.GetDefaultWorkspaceInfo(): Found matching remote Component in workspace {0}", wsDTO.WorkspaceName));
                            defaultTargetWorkspaceId = csDTO.TargetIncomingWorkspaceItemId;
                            workspaceName = csDTO.TargetIncomingWorkspaceName;

                            // A stream target ends the search, so a stream match replaces any
                            // earlier match and stops any later one.
                            if (csDTO.IsTargetIncomingStream)
                            {
                                RTCTrace.Msg(TraceLevel.Info, "ChangeSummaryUtil.GetDefaultWorkspaceInfo(): This workspace is a stream; returning");
                                return defaultTargetWorkspaceId;
                            }
                        }

                        //Then for Local Targets
                        if (String.Compare(wsDTO.RepositoryId, repository.RepositoryId) == 0 && IsLocal(csDTO))
                        {
                            RTCTrace.Msg(TraceLevel.Info, String.Format("ChangeSummaryUtil.GetDefaultWorkspaceInfo(): Found matching local Component in workspace {0}", wsDTO.WorkspaceName));
                            defaultTargetWorkspaceId = wsDTO.WorkspaceItemId;
                            workspaceName = wsDTO.WorkspaceName;

                            if (wsDTO.IsStream)
                            {
                                RTCTrace.Msg(TraceLevel.Info, "ChangeSummaryUtil.GetDefaultWorkspaceInfo(): This workspace is a stream; returning");
                                return defaultTargetWorkspaceId;
                            }
                        }
                    }
                }
            }

            RTCTrace.Msg(TraceLevel.Info, String.Format("ChangeSummaryUtil.GetDefaultWorkspaceInfo(): Returning Workspace ID = {0}; Name = {1}", defaultTargetWorkspaceId, workspaceName));
            return defaultTargetWorkspaceId;
        }

        /// <summary>
        /// A component counts as local when any of PrivateType, Local, LocalAddedType or
        /// TargetRemovedType is set.
        /// </summary>
        public static Boolean IsLocal(ComponentSyncDTO csDTO)
        {
            return (csDTO.PrivateType || csDTO.Local || csDTO.LocalAddedType || csDTO.TargetRemovedType);
        }

        /// <summary>
        /// IsLocal and IsRemote are not exclusive. With Local and TargetAddedType both set, both
        /// return true, and GetDefaultWorkspaceInfo takes both branches.
        /// </summary>
        public static Boolean IsRemote(ComponentSyncDTO csDTO)
        {
            return (!csDTO.Local || csDTO.LocalRemovedType || csDTO.TargetAddedType);
        }

        /// <summary>
        /// Accepts a non-empty array only when the repository URLs agree. The first non-empty URL
        /// becomes the reference, and any later URL that differs, including an empty one, causes
        /// rejection. Empty URLs before the first non-empty one are accepted. Change sets spread
        /// over several workspaces do not fail this check; only differing repository URLs do.
        /// </summary>
        public static bool ValidateInputChangeSets(ChangeSetWrapper[] csWrappers)
        {
            if (csWrappers == null || csWrappers.Length <= 0)
            {
                RTCTrace.Msg(TraceLevel.Error, "ChangeSummaryUtil.ValidateInputChangeSets(): Invalid input");
                return false;
            }

            Boolean bMulitContexts = true;
            String workspaceName = null;
            String workspaceId = GetWorkspaceInfoFromChangeSets(csWrappers, out bMulitContexts, out workspaceName);

            String repositoryURI = null;
            foreach (ChangeSetWrapper csWrapper in csWrappers)
            {
                // The reference URL stays empty until a wrapper with a non-empty URL is seen.
                if (String.IsNullOrEmpty(repositoryURI))
                {
                    repositoryURI = csWrapper.RepositoryURL;
                }
                else if (!repositoryURI.Equals(csWrapper.RepositoryURL))
                {
                    RTCTrace.Msg(TraceLevel.Error, "ChangeSummaryUtil.ValidateInputChangeSets(): Input spans across repositories. Not Supported");
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns the workspace id of the first wrapper. bMultipleContexts is set when a later
        /// wrapper resolves to a different id, and the scan stops at the first difference. If the
        /// first id was null or empty, the differing id replaces it. workspaceName ends up as the
        /// name from the last wrapper examined. Example: ids W1, W1, W2 return W1 with
        /// bMultipleContexts true and the third wrapper's name.
        /// </summary>
        public static String GetWorkspaceInfoFromChangeSets(ChangeSetWrapper[] csWrappers, out Boolean bMultipleContexts, out String workspaceName)
        {
            bMultipleContexts = false;
            workspaceName = String.Empty;
            if (csWrappers == null || csWrappers.Length <= 0)
            {
                RTCTrace.Msg(TraceLevel.Error, "ChangeSummaryUtil.GetWorkspaceInfoFromChangeSets(): Invalid input");
                return null;
            }

            String workspaceId1 = GetWorkspaceInfoFromChangeSetWrapper(csWrappers[0], out workspaceName);

            for (int i = 1; i < csWrappers.Length; i++)
            {
                String workspaceId2 = GetWorkspaceInfoFromChangeSetWrapper(csWrappers[i], out workspaceName);
                // The culture-sensitive String.Compare treats null as equal only to null, so a
                // null id next to an actual id counts as a difference.
                if (String.Compare(workspaceId1, workspaceId2) != 0)
                {
                    bMultipleContexts = true;
                    if (String.IsNullOrEmpty(workspaceId1))
                    {
                        workspaceId1 = workspaceId2;
                    }
                    RTCTrace.Msg(TraceLevel.Warning, String.Format("ChangeSummaryUtil.GetWorkspaceInfoFromChangeSets(): Input spans across contexts: {0}, {1}", (String.IsNullOrEmpty(workspaceId1) ? "null" : workspaceId1), (String.IsNullOrEmpty(workspaceId2) ? "null" : workspaceId2)));
                    break;
                }
            }

            return workspaceId1;
        }

        /// <summary>
        /// Resolves the workspace id, with later sources preferred: the wrapper's own WorkspaceId,
        /// then its ComponentWrapper's WorkspaceId, then the ItemId of that component's
        /// WorkspaceWrapper. The name is set only in the last case and is otherwise empty.
        /// </summary>
        public static String GetWorkspaceInfoFromChangeSetWrapper(ChangeSetWrapper csWrapper, out String wsName)
        {
            wsName = String.Empty;

            if (csWrapper == null)
            {
                RTCTrace.Msg(TraceLevel.Error, "ChangeSummaryUtil.GetWorkspaceInfoFromChangeSetWrapper(): Invalid input");
                return null;
            }
            String workspaceId = csWrapper.WorkspaceId;

            if (csWrapper.ComponentWrapper != null)
            {
                workspaceId = csWrapper.ComponentWrapper.WorkspaceId;
                if (csWrapper.ComponentWrapper.WorkspaceWrapper != null)
                {
                    workspaceId = csWrapper.ComponentWrapper.WorkspaceWrapper.ItemId;
                    wsName = csWrapper.ComponentWrapper.WorkspaceWrapper.Name;
                }
            }

            return workspaceId;
        }

        /// <summary>
        /// Looks up the repository for the URI and, when it is not logged in, starts a login
        /// through the dispatcher. It then checks again, so a failed or abandoned login returns
        /// false. The repository out value keeps the lookup result even when false is returned
        /// after the login check.
        /// </summary>
        public static bool ValidateRepositoryConnection(Dispatcher dispatcher, String repositoryURI, out ITeamRepository repository)
        {
            repository = null;

            // A dispatcher is required because the login step needs it.
            if (String.IsNullOrEmpty(repositoryURI) || dispatcher == null)
            {
                return false;
            }

            repository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(repositoryURI);           
            if (repository == null)
            {
                return false;
            }

            if (!CommonLoginUtils.IsRepoLoggedIn(repository))
            {
                CommonLoginUtils.Login(dispatcher, repository, null);
            }
            if (!CommonLoginUtils.IsRepoLoggedIn(repository))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Rebuilds rootItems from the parse result. With exactly one component and no inaccessible
        /// ones, the roots are parent entries sorted by path. With more than one component,
        /// counting inaccessible ones, the roots are component entries sorted by display text, each
        /// holding its parent entries sorted by path. In both layouts items are sorted by name
        /// under their parent, and parents or components without children are left out. Returns
        /// false when a parent id has neither a path nor an unresolved mark, or has no
        /// changed-items list; rootItems is then left partly filled.
        /// </summary>
        public static Boolean BuildChangeSummaryDataModel(ChangeSummaryViewModel model, List<Object> rootItems)
        {
            if (model == null || model.ConsolidatedChangeSetsParseResult == null || rootItems == null)
            {
                RTCTrace.Msg(TraceLevel.Error, "ChangeSummaryUtil.BuildChangeSummaryDataModel(): Invalid input");
                return false;
            }

            // The list is cleared up front, so a failed build never leaves stale entries mixed
            // with new ones.
            rootItems.Clear();

            ConsolidatedChangeSetsParseResult parseResult = model.ConsolidatedChangeSetsParseResult;
            // Inaccessible components count toward compCount, and model.ConsolidatedChangesReport
            // must be set. One readable component plus one inaccessible gives 2, which selects the
            // component-grouped layout.
            int compCount = model.ConsolidatedChangesReport.InaccessibleComponentCount + parseResult.ComponentId2ConsolidatedChangesComponentReportMap.Count;

            //Only one component
            if (parseResult.ComponentId2ConsolidatedChangesComponentReportMap.Count == 1 && compCount == 1)
            {
                foreach (ScmConsolidatedChangesComponentReport compReport in parseResult.ComponentId2ConsolidatedChangesComponentReportMap.Values)
                {
                    ChangeSummaryComponentEntry componentEntry = new ChangeSummaryComponentEntry(compReport.ComponentName, compReport.ComponentId, String.Empty, compReport.InaccessibleCount);

                    List<String> parentIds = null;
                    // A component with no entry in ComponentId2ParentEntriesMap adds nothing and
                    // is skipped.
                    if (!parseResult.ComponentId2ParentEntriesMap.TryGetValue(compReport.ComponentId, out parentIds))
                    {
                        RTCTrace.Msg(TraceLevel.Warning, String.Format("ChangeSummaryUtil.BuildChangeSummaryDataModel(): Component {0} has parent entries", compReport.ComponentName));
                        continue; //Might happen. Continue
                    }

                    foreach (String pId in parentIds)
                    {
                        ChangeSummaryParentEntry parentEntry = null;

                        // A parent without a resolved path still gets an entry, with a null path,
                        // if it is listed as unresolved, so its items stay visible. String.Compare
                        // places a null path before any non-null one.
                        if (!parseResult.ParentId2ParentPathMap.ContainsKey(pId))
                        {
                            RTCTrace.Msg(TraceLevel.Warning, String.Format("ChangeSummaryUtil.BuildChangeSummaryDataModel(): Parent Id {0} not found in the (ParentId -> ParentPath) map. Trying in unresolved", pId));
                            if (!parseResult.UnresolvedParentIds.Contains(pId))
                            {
                                RTCTrace.Msg(TraceLevel.Error, String.Format("ChangeSummaryUtil.BuildChangeSummaryDataModel(): Parent Id {0} not found in the Unresolved list as well; returning", pId));
                                return false; //Error
                            }
                            parentEntry = new ChangeSummaryParentEntry(pId, null); //With null path
                        }
                        else
                        {
                            parentEntry = new ChangeSummaryParentEntry(pId, parseResult.ParentId2ParentPathMap[pId]);
                        }

                        //Now, add the children, the changed items
                        List<ScmConsolidatedItemChanges> changedItems = null;
                        // Every parent listed for a component must have a changed-items list. A
                        // missing one makes the build fail.
                        if (!parseResult.ParentId2ChangedItemsListMap.ContainsKey(parentEntry.ItemId))
                        {
                            RTCTrace.Msg(TraceLevel.Error, String.Format("ChangeSummaryUtil.BuildChangeSummaryDataModel(): Parent Id {0} not found in the (ParentId -> ChangedItemsList) map", parentEntry.ItemId));
                            return false; //Error
                        }
                        changedItems = parseResult.ParentId2ChangedItemsListMap[parentEntry.ItemId];
                        foreach (ScmConsolidatedItemChanges itemChange in changedItems)
                        {
                            ChangeSummaryItemEntry itemEntry = new ChangeSummaryItemEntry(itemChange.Handle.ItemId);
                            itemEntry.ParentComponent = componentEntry;

                            itemEntry.Initialize(model);

                            parentEntry.AddChild(itemEntry);
                        }

                        // A parent is added as a root only when it ended up with items.
                        if (parentEntry.Children.Count > 0)
                        {
                            // Item names are ordered with culture-sensitive String.CompareTo.
                            parentEntry.Children.Sort(delegate(ChangeSummaryItemEntry entry1, ChangeSummaryItemEntry entry2)
                            {
                                return entry1.Name.CompareTo(entry2.Name);
                            });

                            rootItems.Add(parentEntry);
                        }
                    }

                    // The root sort sits inside the component loop, which runs only once in this
                    // branch.
                    if (rootItems.Count > 0)
                    {
                        rootItems.Sort(delegate(Object entry1, Object entry2)
                        {
                            // The cast holds because in this branch rootItems receives only
                            // ChangeSummaryParentEntry objects.
                            return String.Compare(((ChangeSummaryParentEntry)entry1).Path, ((ChangeSummaryParentEntry)entry2).Path);
                        });
                    }
                }
            }
            //More than one component
            else if (parseResult.ComponentId2ConsolidatedChangesComponentReportMap.Count > 1 || compCount > 1)
            {
                foreach (ScmConsolidatedChangesComponentReport compReport in parseResult.ComponentId2ConsolidatedChangesComponentReportMap.Values)
                {
                    ChangeSummaryComponentEntry componentEntry = new ChangeSummaryComponentEntry(compReport.ComponentName, compReport.ComponentId, String.Empty, compReport.InaccessibleCount);

                    List<String> parentIds = null;
                    if (!parseResult.ComponentId2ParentEntriesMap.TryGetValue(compReport.ComponentId, out parentIds))
                    {
                        RTCTrace.Msg(TraceLevel.Warning, String.Format("ChangeSummaryUtil.BuildChangeSummaryDataModel(): Component {0} has parent entries", compReport.ComponentName));
                        continue;
                    }

                    foreach (String pId in parentIds)
                    {
                        ChangeSummaryParentEntry parentEntry = null;

                        if (!parseResult.ParentId2ParentPathMap.ContainsKey(pId))
                        {
                            RTCTrace.Msg(TraceLevel.Warning, String.Format("ChangeSummaryUtil.BuildChangeSummaryDataModel(): Parent Id {0} not found in the (ParentId -> ParentPath) map. Trying in unresolved", pId));
                            if (!parseResult.UnresolvedParentIds.Contains(pId))
                            {
                                RTCTrace.Msg(TraceLevel.Error, String.Format("ChangeSummaryUtil.BuildChangeSummaryDataModel(): Parent Id {0} not found in the Unresolved list as well; returning", pId));
                                return false; //Error
                            }
                            parentEntry = new ChangeSummaryParentEntry(pId, null); //With null path
                        }
                        else
                        {
                            parentEntry = new ChangeSummaryParentEntry(pId, parseResult.ParentId2ParentPathMap[pId]);
                        }

                        //Now, add the children, the changed items
                        List<ScmConsolidatedItemChanges> changedItems = null;
                        if (!parseResult.ParentId2ChangedItemsListMap.ContainsKey(parentEntry.ItemId))
                        {
                            RTCTrace.Msg(TraceLevel.Error, String.Format("ChangeSummaryUtil.BuildChangeSummaryDataModel(): Parent Id {0} not found in the (ParentId -> ChangedItemsList) map", parentEntry.ItemId));
                            return false; //Error
                        }
                        changedItems = parseResult.ParentId2ChangedItemsListMap[parentEntry.ItemId];
                        foreach (ScmConsolidatedItemChanges itemChange in changedItems)
                        {
                            ChangeSummaryItemEntry itemEntry = new ChangeSummaryItemEntry(itemChange.Handle.ItemId);
                            itemEntry.ParentComponent = componentEntry;
                            itemEntry.Initialize(model);

                            parentEntry.AddChild(itemEntry);
                        }

                        if (parentEntry.Children.Count > 0)
                        {
                            parentEntry.Children.Sort(delegate(ChangeSummaryItemEntry entry1, ChangeSummaryItemEntry entry2)
                            {
                                return entry1.Name.CompareTo(entry2.Name);
                            });

                            // In this layout parent entries are nested under their component
                            // instead of being added as roots.
                            componentEntry.AddChild(parentEntry);
                        }
                    }

                    // Components whose parents all ended up empty are left out of the roots.
                    if (componentEntry.Children.Count > 0)
                    {
                        componentEntry.Children.Sort(delegate(ChangeSummaryParentEntry entry1, ChangeSummaryParentEntry entry2)
                        {
                            return String.Compare(entry1.Path, entry2.Path);
                        });

                        rootItems.Add(componentEntry);
                    }
                }

                if (rootItems.Count > 0)
                {
                    rootItems.Sort(delegate(Object entry1, Object entry2)
                    {
                        // Every root in this branch is a ChangeSummaryComponentEntry. They are
                        // ordered by DisplayText using culture-sensitive CompareTo.
                        return ((ChangeSummaryComponentEntry)entry1).DisplayText.CompareTo(((ChangeSummaryComponentEntry)entry2).DisplayText);
                    });
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the item's changes ordered by the last change date of their change sets, oldest
        /// first. It builds the distinct list of change set ids, sorts that list by parsed
        /// LastChangeDate, and then orders the changes by each one's position in the list, so
        /// changes from the same change set stay together. Returns null on invalid input or when
        /// the item has no changes. A single change comes back as a new one-element array.
        /// </summary>
        public static ScmConsolidatedChangeInfo[] SortChangeSets(ScmConsolidatedItemChanges itemChanges, IDictionary<String, ScmConsolidatedChangeSetInfo> csId2CsInfoMap)
        {
            if (itemChanges == null || csId2CsInfoMap == null || csId2CsInfoMap.Count <= 0)
            {
                RTCTrace.Msg(TraceLevel.Error, "ChangeSummaryUtil.SortChangeSets(): Invalid input");
                return null;
            }
            if (itemChanges.Changes == null || itemChanges.Changes.Length <= 0)
            {
                RTCTrace.Msg(TraceLevel.Error, "ChangeSummaryUtil.SortChangeSets(): Invalid changesets given");
                return null;
            }

            List<ScmConsolidatedChangeInfo> itemChangeSets = new List<ScmConsolidatedChangeInfo>(itemChanges.Changes);
            if (itemChangeSets.Count == 1)
            {
                RTCTrace.Msg(TraceLevel.Info, "ChangeSummaryUtil.SortChangeSets(): Only one change-set. Nothing to sort :-)");
                return itemChangeSets.ToArray(); //Nothing to sort, but return something anyway
            }

            // Distinct change set ids in the order they first appear among the changes.
            List<String> csItemIds = new List<String>();
            foreach (ScmConsolidatedChangeInfo change in itemChangeSets)
            {
                if (!csItemIds.Contains(change.ChangeSetId))
                {
                    csItemIds.Add(change.ChangeSetId);
                }
            }

            // Ids missing from csId2CsInfoMap, or with empty dates, sort before dated ones. Two
            // undated ids compare equal, and so do two non-empty dates that fail to parse.
            // Otherwise the earlier parsed date sorts first.
            csItemIds.Sort(delegate(String csItemId1, String csItemId2)
            {
                String lastChangeDate1 = null;
                String lastChangeDate2 = null;

                ScmConsolidatedChangeSetInfo cs1 = null;
                ScmConsolidatedChangeSetInfo cs2 = null;

                if (csId2CsInfoMap.TryGetValue(csItemId1, out cs1))
                {
                    lastChangeDate1 = cs1.LastChangeDate;
                }
                if (csId2CsInfoMap.TryGetValue(csItemId2, out cs2))
                {
                    lastChangeDate2 = cs2.LastChangeDate;
                }

                DateTime dt1, dt2;
                // TryParse uses the current culture, so whether a date string parses depends on
                // its format and the machine's settings.
                if (DateTime.TryParse(lastChangeDate1, out dt1) && DateTime.TryParse(lastChangeDate2, out dt2))
                {
                    return dt1.CompareTo(dt2);
                }

                if (String.IsNullOrEmpty(lastChangeDate1))
                {
                    if (!String.IsNullOrEmpty(lastChangeDate2))
                    {
                        return -1;
                    }
                    return 0;
                }

                if (String.IsNullOrEmpty(lastChangeDate2))
                {
                    return 1;
                }

                //Neither is null and looks like comparison failed.
                RTCTrace.Msg(TraceLevel.Error, String.Format("ChangeSummaryContentControl.SortChangeSets(): Non-null timestamps received, but not able to compare. Perhaps, converting to date time failed. {0}, {1}. Assuming it is sorted.", lastChangeDate1, lastChangeDate2));
                return 0;
            });

            // Null changes sort first. Among the rest, the change whose ChangeSetId appears
            // earlier in csItemIds sorts first, and changes with the same id compare equal.
            // Example: with csItemIds B, A, a change in A against a change in B returns 1, so A
            // follows B.
            itemChangeSets.Sort(delegate(ScmConsolidatedChangeInfo change1, ScmConsolidatedChangeInfo change2)
            {
                if (change1 == null)
                {
                    if (change2 != null)
                    {
                        return -1;
                    }
                    return 0;
                }
                else
                {
                    if (change2 == null)
                    {
                        return 1;
                    }
                }

                String csId1 = change1.ChangeSetId;
                String csId2 = change2.ChangeSetId;

                // A linear scan per comparison: the first id in the ordered list that matches
                // either side decides the result.
                foreach (String itemId in csItemIds)
                {
                    if (itemId.Equals(csId1))
                    {
                        return (itemId.Equals(csId2) ? 0 : -1);
                    }
                    else if (itemId.Equals(csId2))
                    {
                        return 1;
                    }
                }

                return 0; //Should never come here
            });

            return itemChangeSets.ToArray();
        }

        #endregion

        #region Tree View Helpers

        /// <summary>
        /// When canFetchTemporary is true, it acquires a copy file area through CopyFileAreaUtils
        /// using the monitor. Otherwise it returns the sync cache's copy file area and ignores the
        /// monitor.
        /// </summary>
        public static String GetCFA(IProgressMonitor monitor, Boolean canFetchTemporary)
        {
            if (canFetchTemporary)
            {
                return CopyFileAreaUtils.DefaultInstance.AcquireACopyFileArea(monitor);
            }
            else
            {
                return SyncCache.Instance.GetCopyFileArea();
            }
        }

        /// <summary>
        /// Opens a compare editor, for file items only. Other types, or a handle with no type, log
        /// an error and return. The base state is the entry's EstimatedInitialState. It is replaced
        /// by the last merge state id when the item has exactly one review entry with merge states.
        /// The monitor starts with 100 units, 20 are reported before the editor call, and Done
        /// always runs in the finally block.
        /// </summary>
        public static void OpenInCompareEditor(ChangeSummaryItemEntry itemEntry, String repositoryUrl, IProgressMonitor monitor)
        {
            if (itemEntry == null || String.IsNullOrEmpty(repositoryUrl))
            {
                RTCTrace.Msg(TraceLevel.Error, "ChangeSummaryUtil.OpenInCompareEditor(): Invalid input");
                return;
            }

            String fileType = String.Empty;
            if (itemEntry.ItemHandle != null && !String.IsNullOrEmpty(itemEntry.ItemHandle.ItemType))
            {
                fileType = itemEntry.ItemHandle.ItemType;
            }
            // A missing handle leaves fileType empty, so it fails this test like any other
            // non-file type.
            if (!fileType.Equals(ITEM_TYPE_FILE))
            {
                RTCTrace.Msg(TraceLevel.Error, "ChangeSummaryUtil.OpenInCompareEditor(): Not a file item");
                return;
            }

            monitor = ProgressMonitorUtil.BeginWork(monitor, ChangeSummaryViewResources.OpenInCompareEditor_Title, 100);
            try
            {
                // Always passes true, so the copy file area is acquired through CopyFileAreaUtils
                // and not taken from the sync cache.
                String copyFileArea = GetCFA(monitor, true);
                String repoUrl = repositoryUrl;
                String itemId = itemEntry.ItemId;
                String baseState = itemEntry.EstimatedInitialState;

                if (itemEntry.ReviewEntries != null && itemEntry.ReviewEntries.Length == 1)
                {
                    ChangeSummaryReviewEntry reviewEntry = itemEntry.ReviewEntries[0];

                    if (reviewEntry.MergeStates != null && reviewEntry.MergeStates.Length > 0)
                    {
                        baseState = reviewEntry.MergeStates[reviewEntry.MergeStates.Length - 1].StateId;
                    }
                }

                // SourceName, when set, supplies the initial path name; otherwise the current Name
                // is used.
                String initPathName = itemEntry.SourceName == null ? itemEntry.Name : itemEntry.SourceName;
                String baseStateName = itemEntry.EstimatedFinalState;
                String compareStateName = itemEntry.Name;
                monitor.Worked(20);
                OpenCompareEditor.OpenOnRawChange(repoUrl, copyFileArea, itemId, baseState, initPathName, baseStateName, compareStateName, new SubProgressMonitor(monitor, 100));
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Treats the last change in the array as the final one. It returns that change's
        /// AfterState, else its BeforeState, else the last merge state with a non-empty StateId,
        /// scanning from the end. Returns null when none exists. changesReport is only checked for
        /// null. With the array from SortChangeSets, which puts the latest change set last, this
        /// picks the state of the most recent change.
        /// </summary>
        public static ScmConsolidatedStateInfo GetFinalState(ScmConsolidatedItemChanges changesReport, ScmConsolidatedChangeInfo[] changes)
        {
            if (changesReport == null || changes == null || changes.Length <= 0)
            {
                return null;
            }

            ScmConsolidatedChangeInfo lastChange = changes[changes.Length - 1];
            if (lastChange == null)
            {
                return null;
            }
            if (lastChange.AfterState != null)
            {
                return lastChange.AfterState;
            }
            if (lastChange.BeforeState != null)
            {
                return lastChange.BeforeState;
            }

            ScmConsolidatedStateInfo[] mergeStates = lastChange.MergeStates;
            if (mergeStates == null || mergeStates.Length <= 0)
            {
                return null;
            }

            for (int i = mergeStates.Length - 1; i >= 0; i--)
            {
                ScmConsolidatedStateInfo ms = mergeStates[i];
                if (!String.IsNullOrEmpty(ms.StateId))
                {
                    return ms;
                }
            }

            return null;
        }

        /// <summary>
        /// Recursively expands or collapses a node and all its descendants. Expanding sets the node
        /// before visiting its children. Collapsing visits the children first and sets the node
        /// last. Either way every node in the subtree ends in the same state.
        /// </summary>
        internal static void ExpandCollapseNodes(ChangeSummaryTreeItem item, bool bExpand)
        {
            if (item == null)
            {
                return;
            }
            if (bExpand)
            {
                item.IsExpanded = true;
                if (item.Count > 0)
                {
                    foreach (ChangeSummaryTreeItem childItem in item)
                    {
                        ExpandCollapseNodes(childItem, bExpand);
                    }
                }
            }
            else
            {
                if (item.Count > 0)
                {
                    foreach (ChangeSummaryTreeItem childItem in item)
                    {
                        ExpandCollapseNodes(childItem, bExpand);
                    }
                }
                item.IsExpanded = false;
            }
        }

        /// <summary>
        /// Tests the RENAME bit. changeKind 6 (MODIFY|RENAME) gives true; 10 (MODIFY|REPARENT)
        /// gives false.
        /// </summary>
        public static bool IsRenameChange(int changeKind)
        {
            return ((changeKind & ChangeSummaryUtil.RENAME) != 0);
        }

        /// <summary>
        /// Tests the REPARENT bit. changeKind 10 gives true; 6 gives false.
        /// </summary>
        public static bool IsReparentChange(int changeKind)
        {
            return ((changeKind & ChangeSummaryUtil.REPARENT) != 0);
        }

        #endregion

        #region UI Helpers
        /// <summary>
        /// Runs proc on the dispatcher's thread at Normal priority. When bAsync is true it is
        /// queued without waiting; otherwise the call waits for it to finish. With a null
        /// dispatcher, proc is not run and nothing is reported.
        /// </summary>
        public static void RunInUIThread(Dispatcher dispatcher, Boolean bAsync, ThreadStart proc)
        {
            if (dispatcher != null)
            {
                if (bAsync)
                {
                    dispatcher.BeginInvoke(DispatcherPriority.Normal, proc);
                }
                else
                {
                    dispatcher.Invoke(DispatcherPriority.Normal, proc);
                }
            }
        }

        /// <summary>
        /// Fetches the provider registered as a global Visual Studio service. The as cast yields
        /// null when the service is absent or of another type.
        /// </summary>
        public static IChangeSummaryViewProvider GetChangeSummaryViewProvider()
        {
            return Package.GetGlobalService(typeof(SChangeSummaryToolWindowProvider)) as IChangeSummaryViewProvider;
        }

        /// <summary>
        /// Same lookup pattern, for the change set explorer provider.
        /// </summary>
        public static IChangeSetExplorerViewProvider GetChangeExplorerViewProvider()
        {
            return Package.GetGlobalService(typeof(SChangeSetExplorerViewProvider)) as IChangeSetExplorerViewProvider;
        }

        /// <summary>
        /// Compares two wrapper arrays position by position. They are equal when they have the same
        /// length and each index holds either two nulls or wrappers with equal RepositoryURL and
        /// ChangeSetId. Two null arrays are equal, and a null array never equals a non-null one.
        /// The same wrappers in a different order compare unequal, and wrapper fields other than
        /// those two are ignored.
        /// </summary>
        public static Boolean CompareChangeSetWrapperLists(ChangeSetWrapper[] input1, ChangeSetWrapper[] input2)
        {
            if (input1 == null || input2 == null)
            {
                return (input1 == input2);
            }

            if (input1.Length != input2.Length)
            {
                return false;
            }

            for (int i = 0; i < input1.Length; i++)
            {
                ChangeSetWrapper csw1 = input1[i];
                ChangeSetWrapper csw2 = input2[i];
                if (csw1 == null || csw2 == null)
                {
                    if (csw1 != csw2)
                    {
                        return false;
                    }
                }
                else
                {
                    // Culture-sensitive String.Compare, where two null URLs or ids count as equal.
                    if (String.Compare(csw1.RepositoryURL, csw2.RepositoryURL) != 0)
                    {
                        return false;
                    }
                    if (String.Compare(csw1.ChangeSetId, csw2.ChangeSetId) != 0)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Walks up the WPF visual tree from the clicked object to the nearest ListViewItem. It
        /// returns the object itself if it is one, or null when no ancestor is.
        /// VisualTreeHelper.GetParent accepts only Visual or Visual3D objects, so the starting
        /// object must be part of the visual tree.
        /// </summary>
        public static ListViewItem FindParentDetailedViewItem(DependencyObject clickedObj)
        {
            if (clickedObj == null)
            {
                return null;
            }
            if (clickedObj is ListViewItem)
            {
                return clickedObj as ListViewItem;
            }

            DependencyObject parentObj = clickedObj;
            do
            {
                // The do-while starts from the object's parent, because the object itself was
                // tested above.
                parentObj = VisualTreeHelper.GetParent(parentObj);
            }
            while (parentObj != null && !(parentObj is ListViewItem));

            return parentObj as ListViewItem;
        }
        #endregion

    }
}
