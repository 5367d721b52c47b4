/*
 * Validates a consolidated change-set report one component report at a time. It indexes the parts
 * into a ConsolidatedChangeSetsParseResult, a set of dictionaries keyed by component, parent,
 * change set and item id. For each component, ParseConsolidatedChangesReport registers change set
 * infos first, then item changes, then parent-to-item lists, so the item checks and the sorting
 * can look up change sets that are already registered. While items are read, each parent id they
 * name is added to UnresolvedParentIds. ParseConsolidatedChangesPathReport is called afterwards
 * with the same result and a matching component report; it records parent paths and removes those
 * ids again. Invalid entries are logged through RTCTrace and usually skipped rather than ending
 * the whole parse.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.rich.rest.dto;

namespace com.ibm.team.filesystem.changesummary.util
{
    /// <summary>
    /// Holds the lookups the parser builds. One instance collects entries across every component
    /// parsed into it, and a later write for the same key replaces the earlier value.
    /// </summary>
    public class ConsolidatedChangeSetsParseResult
    {
        /// <summary>
        /// Keyed by component id, holding only components whose report passed validation.
        /// </summary>
        public IDictionary<string, ScmConsolidatedChangesComponentReport> ComponentId2ConsolidatedChangesComponentReportMap { get; private set; }

        /// <summary>
        /// Parent path infos per component, filled by ParseConsolidatedChangesPathReport without
        /// adding an equal entry twice.
        /// </summary>
        public IDictionary<string, List<ScmConsolidatedParentPathInfo>> ComponentId2ParentPathInfoMap { get; private set; }

        /// <summary>
        /// Per component, the distinct parent ids chosen for its items.
        /// </summary>
        public IDictionary<string, List<string>> ComponentId2ParentEntriesMap { get; private set; }

        /// <summary>
        /// The component report that owns each parent that has a parsed path info.
        /// </summary>
        public IDictionary<string, ScmConsolidatedChangesComponentReport> ParentId2ConsolidatedChangesComponentReportMap { get; private set; }

        public IDictionary<string, ScmConsolidatedParentPathInfo> ParentId2ParentPathInfoMap { get; private set; }

        /// <summary>
        /// The best path per parent, or an empty string when BestPathIndex lies outside
        /// PossiblePaths.
        /// </summary>
        public IDictionary<string, string> ParentId2ParentPathMap { get; private set; }

        /// <summary>
        /// The items listed by each parent's AffectedItemIndices, without duplicates and in
        /// first-seen order.
        /// </summary>
        public IDictionary<string, List<ScmConsolidatedItemChanges>> ParentId2ChangedItemsListMap { get; private set; }

        /// <summary>
        /// Change set infos that passed validation, gathered across all components.
        /// </summary>
        public IDictionary<string, ScmConsolidatedChangeSetInfo> ChangeSetId2ChangeSetInfoMap { get; private set; }

        /// <summary>
        /// Items that finished parsing, stored as the last step of their parse.
        /// </summary>
        public IDictionary<string, ScmConsolidatedItemChanges> ItemId2ItemChangesMap { get; private set; }

        /// <summary>
        /// This map and the next three hold an empty string when the item's index falls outside
        /// Names or ParentIds, so each item that finishes parsing has a key in all four.
        /// </summary>
        public IDictionary<string, string> ItemId2InitialNameMap { get; private set; }

        public IDictionary<string, string> ItemId2FinalNameMap { get; private set; }

        public IDictionary<string, string> ItemId2InitialParentIdMap { get; private set; }

        public IDictionary<string, string> ItemId2FinalParentIdMap { get; private set; }
        
        /// <summary>
        /// Parent ids that items refer to but that no parent path info has matched yet. Additions
        /// check Contains, so an id is never listed twice.
        /// </summary>
        public List<string> UnresolvedParentIds { get; private set; }

        /// <summary>
        /// Per item, its changes as ordered by ChangeSummaryUtil.SortChangeSets.
        /// </summary>
        public IDictionary<string, ScmConsolidatedChangeInfo[]> ItemId2SortedChangeSetsMap { get; private set; }
        
        /// <summary>
        /// Every collection is created here and never replaced, because the setters are private;
        /// callers fill these same instances.
        /// </summary>
        public ConsolidatedChangeSetsParseResult()
        {
            ComponentId2ConsolidatedChangesComponentReportMap = 
                new Dictionary<string, ScmConsolidatedChangesComponentReport>();
            ComponentId2ParentPathInfoMap = new Dictionary<string, List<ScmConsolidatedParentPathInfo>>();
            ComponentId2ParentEntriesMap = new Dictionary<string, List<string>>();

            ParentId2ConsolidatedChangesComponentReportMap =
                new Dictionary<string, ScmConsolidatedChangesComponentReport>();
            ParentId2ParentPathInfoMap = new Dictionary<string, ScmConsolidatedParentPathInfo>();
            ParentId2ParentPathMap = new Dictionary<string, string>();
            ParentId2ChangedItemsListMap = new Dictionary<string, List<ScmConsolidatedItemChanges>>();

            ChangeSetId2ChangeSetInfoMap = new Dictionary<string, ScmConsolidatedChangeSetInfo>();

            ItemId2ItemChangesMap = new Dictionary<string, ScmConsolidatedItemChanges>();
            ItemId2InitialNameMap = new Dictionary<string, string>();
            ItemId2FinalNameMap = new Dictionary<string, string>();
            ItemId2InitialParentIdMap = new Dictionary<string, string>();
            ItemId2FinalParentIdMap = new Dictionary<string, string>();

            UnresolvedParentIds = new List<string>();

            ItemId2SortedChangeSetsMap = new Dictionary<string, ScmConsolidatedChangeInfo[]>();
        }
    }

    public class ConsolidatedChangeSetsReportParser
    {
        /// <summary>
        /// Returns null, not an empty result, when the report or its Reports array is null or
        /// empty. A component that fails validation is skipped and leaves no entries, because
        /// ParseConsolidatedChangesComponentReport makes all its rejecting checks before writing
        /// anything. The remaining components are still parsed.
        /// </summary>
        public ConsolidatedChangeSetsParseResult ParseConsolidatedChangesReport(ScmConsolidatedChangesReport consolidatedChangesReport)
        {
            ConsolidatedChangeSetsParseResult result = new ConsolidatedChangeSetsParseResult();
            if (consolidatedChangesReport == null || consolidatedChangesReport.Reports == null || consolidatedChangesReport.Reports.Length <= 0)
            {
                RTCTrace.Msg(TraceLevel.Error,
                             "ConsolidatedChangeSetsReportParser.ParseConsolidatedChangesReport(): Invalid input");
                return null;
            }

            for (int i = 0; i < consolidatedChangesReport.Reports.Length; i++)
            {
                ScmConsolidatedChangesComponentReport report = consolidatedChangesReport.Reports[i];
                if (!ParseConsolidatedChangesComponentReport(result, report))
                {
                    RTCTrace.Msg(TraceLevel.Error,
                                 "ConsolidatedChangeSetsReportParser.ParseConsolidatedChangesReport(): Error while parsing consolidated changeset report; returning");
                    continue;
                }
                // Recorded only after a successful parse. ComponentId is non-empty here because
                // the component check rejects empty ids.
                result.ComponentId2ConsolidatedChangesComponentReportMap[report.ComponentId] = report;
            }

            return result;
        }

        /// <summary>
        /// Adds parent path data for one component to a result that ParseConsolidatedChangesReport
        /// has already filled. It has to run after that call, or the ids it removes from
        /// UnresolvedParentIds would be added back by later item parsing. Returns false only for
        /// null arguments or mismatched component ids; bad path infos are skipped and the method
        /// still returns true.
        /// </summary>
        public bool ParseConsolidatedChangesPathReport(ConsolidatedChangeSetsParseResult result, ScmConsolidatedChangesComponentReport componentChangesReport, ScmConsolidatedChangeSetsPathReport componentChangesPathReport)
        {
            if (result == null || componentChangesReport == null || componentChangesPathReport == null)
            {
                RTCTrace.Msg(TraceLevel.Error,
                             "ConsolidatedChangeSetsReportParser.ParseConsolidatedChangesPathReport(): Invalid input");
                return false;
            }

            // string.Compare is culture-aware. Any non-zero result means the two reports describe
            // different components, and nothing is written.
            if (string.Compare(componentChangesReport.ComponentId, componentChangesPathReport.ComponentId) != 0)
            {
                RTCTrace.Msg(TraceLevel.Error,
                             String.Format(
                                 "ConsolidatedChangeSetsReportParser.ParseConsolidatedChangesPathReport(): The consolidated change set report and the consolidated parent path report does not correspond to the same component ({0}, {1}); returning",
                                 componentChangesReport.ComponentName, componentChangesPathReport.ComponentId));
                return false;
            }

            for (int i = 0; componentChangesPathReport.ParentPathInfos != null && i < componentChangesPathReport.ParentPathInfos.Length; i++)
            {
                ScmConsolidatedParentPathInfo parentPathInfo = componentChangesPathReport.ParentPathInfos[i];
                // Besides validating, this call already writes the parent's entry in
                // ParentId2ParentPathMap.
                if (!ParseConsolidatedParentPathInfo(result, parentPathInfo, componentChangesReport))
                {
                    RTCTrace.Msg(TraceLevel.Error,
                                 "ConsolidatedChangeSetsReportParser.ParseConsolidatedChangesPathReport(): Error during validating parent path info; skipping");
                    continue;
                }

                result.ParentId2ParentPathInfoMap[parentPathInfo.ItemId] = parentPathInfo;
                result.ParentId2ConsolidatedChangesComponentReportMap[parentPathInfo.ItemId] = componentChangesReport;
                if (!result.ComponentId2ParentPathInfoMap.ContainsKey(componentChangesReport.ComponentId))
                {
                    result.ComponentId2ParentPathInfoMap[componentChangesReport.ComponentId] =
                        new List<ScmConsolidatedParentPathInfo>();
                }
                // Contains stops an equal path info from being added twice when the same entry is
                // parsed again.
                if (!result.ComponentId2ParentPathInfoMap[componentChangesReport.ComponentId].Contains(parentPathInfo))
                {
                    result.ComponentId2ParentPathInfoMap[componentChangesReport.ComponentId].Add(parentPathInfo);
                }
                // List.Remove does nothing when the id is absent, and one removal is enough
                // because ids are never added twice.
                result.UnresolvedParentIds.Remove(parentPathInfo.ItemId);
            }

            return true;
        }

        /// <summary>
        /// Validates one component report and then indexes it. All rejecting checks run before
        /// anything is written: a missing ComponentId or ComponentName, empty ChangeSetInfos or
        /// ItemChanges, or a parent info with no id, no indices or an index outside ItemChanges.
        /// </summary>
        private bool ParseConsolidatedChangesComponentReport(ConsolidatedChangeSetsParseResult result, ScmConsolidatedChangesComponentReport consolidatedComponentChangesReport)
        {
            if (consolidatedComponentChangesReport == null || result == null)
            {
                RTCTrace.Msg(TraceLevel.Error,
                             "ConsolidatedChangeSetsReportParser.ParseConsolidatedChangesComponentReport(): Invalid input");
                return false;
            }

            if (string.IsNullOrEmpty(consolidatedComponentChangesReport.ComponentId) || String.IsNullOrEmpty(consolidatedComponentChangesReport.ComponentName))
            {
                RTCTrace.Msg(TraceLevel.Error,
                             "ConsolidatedChangeSetsReportParser.ParseConsolidatedChangesComponentReport(): One or more fields are invalid; returning");
                return false;
            }


            // Missing parent infos are only logged; the component can still parse, but it gets no
            // ParentId2ChangedItemsListMap entries.
            if (consolidatedComponentChangesReport.ParentInfos == null || consolidatedComponentChangesReport.ParentInfos.Length <= 0)
            {
                RTCTrace.Msg(TraceLevel.Error,
                             "ConsolidatedChangeSetsReportParser.ParseConsolidatedChangesComponentReport(): Invalid parent infos; ignoring");
            }

            if (consolidatedComponentChangesReport.ChangeSetInfos == null || consolidatedComponentChangesReport.ChangeSetInfos.Length <= 0)
            {
                RTCTrace.Msg(TraceLevel.Error,
                             "ConsolidatedChangeSetsReportParser.ParseConsolidatedChangesComponentReport(): Invalid change set infos; returning");
                return false;
            }

            if (consolidatedComponentChangesReport.ItemChanges == null || consolidatedComponentChangesReport.ItemChanges.Length <= 0)
            {
                RTCTrace.Msg(TraceLevel.Error,
                             "ConsolidatedChangeSetsReportParser.ParseConsolidatedChangesComponentReport(): Invalid Item Changes infos; returning");
                return false;
            }

            // Example: with 3 item changes, indices [0, 2] pass, while an index of 3 or -1 rejects
            // the whole component.
            for (int i = 0; consolidatedComponentChangesReport.ParentInfos != null && i < consolidatedComponentChangesReport.ParentInfos.Length; i++)
            {
                ScmConsolidatedParentInfo parentInfo = consolidatedComponentChangesReport.ParentInfos[i];

                if (string.IsNullOrEmpty(parentInfo.ItemId) || parentInfo.AffectedItemIndices == null || parentInfo.AffectedItemIndices.Length <= 0)
                {
                    RTCTrace.Msg(TraceLevel.Error,
                                 "ConsolidatedChangeSetsReportParser.ParseConsolidatedChangesComponentReport(): Error during validating parent info; returning");
                    return false;
                }

                foreach (var index in parentInfo.AffectedItemIndices)
                {
                    if (index < 0 || index >= consolidatedComponentChangesReport.ItemChanges.Length)
                    {
                        RTCTrace.Msg(TraceLevel.Error,
                                 "ConsolidatedChangeSetsReportParser.ParseConsolidatedChangesComponentReport(): Affected Item Index out of range; returning");
                        return false;
                    }
                }
            }


            // Change sets are registered before item changes because ParseConsolidatedChangeInfo
            // and SortChangeSets look them up in ChangeSetId2ChangeSetInfoMap. Skipped infos are
            // absent from the map, so changes that refer to them are later reported as not found.
            for (int i = 0; i < consolidatedComponentChangesReport.ChangeSetInfos.Length; i++)
            {
                ScmConsolidatedChangeSetInfo changeSetInfo = consolidatedComponentChangesReport.ChangeSetInfos[i];

                if (!ParseConsolidatedChangeSetInfo(changeSetInfo))
                {
                    RTCTrace.Msg(TraceLevel.Error,
                                 "ConsolidatedChangeSetsReportParser.ParseConsolidatedChangesComponentReport(): Error parsing consolidated change set info; skipping");
                    continue;
                }
                result.ChangeSetId2ChangeSetInfoMap[changeSetInfo.ItemId] = changeSetInfo;
            }


            // An item that fails gets no per-item entries, but it can still appear in the parent
            // lists built below, which read the raw ItemChanges array.
            for (int i = 0; i < consolidatedComponentChangesReport.ItemChanges.Length; i++)
            {
                ScmConsolidatedItemChanges affectedItem = consolidatedComponentChangesReport.ItemChanges[i];
                if (!ParseConsolidatedItemChanges(result, affectedItem, consolidatedComponentChangesReport))
                {
                    RTCTrace.Msg(TraceLevel.Error,
                                 "ConsolidatedChangeSetsReportParser.ParseConsolidatedChangesComponentReport(): Error parsing item changes; skipping");
                    continue;
                }
            }

            for (int i = 0; consolidatedComponentChangesReport.ParentInfos != null && i < consolidatedComponentChangesReport.ParentInfos.Length; i++)
            {
                ScmConsolidatedParentInfo parentInfo = consolidatedComponentChangesReport.ParentInfos[i];
                List<ScmConsolidatedItemChanges> affectedItems = new List<ScmConsolidatedItemChanges>();
                // The indices were range-checked above. Example: indices [0, 2, 0] give the items
                // at 0 and 2, in that order.
                foreach (var index in parentInfo.AffectedItemIndices)
                {
                    ScmConsolidatedItemChanges affectedItem = consolidatedComponentChangesReport.ItemChanges[index];
                    if (!affectedItems.Contains(affectedItem))
                    {
                        affectedItems.Add(affectedItem);
                    }
                }
                // A parent id repeated in a later parent info replaces the earlier list.
                result.ParentId2ChangedItemsListMap[parentInfo.ItemId] = affectedItems;
            }

            return true;
        }

        /// <summary>
        /// Accepts empty Author and Comment strings but not null ones; ItemId and LastChangeDate
        /// must be non-empty. Nothing is written here, because the caller registers the info.
        /// </summary>
        private bool ParseConsolidatedChangeSetInfo(ScmConsolidatedChangeSetInfo changeSetInfo)
        {
            if (changeSetInfo == null)
            {
                RTCTrace.Msg(TraceLevel.Error,
                             "ConsolidatedChangeSetsReportParser.ParseConsolidatedChangeSetInfo(): Invalid input");
                return false;
            }

            if (changeSetInfo.Author == null || changeSetInfo.Comment == null || String.IsNullOrEmpty(changeSetInfo.ItemId) || String.IsNullOrEmpty(changeSetInfo.LastChangeDate))
            {
                RTCTrace.Msg(TraceLevel.Error,
                             "ConsolidatedChangeSetsReportParser.ParseConsolidatedChangeSetInfo(): One or more field of change set info is invalid; returning");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Requires the component report to have item changes, though they are not otherwise read
        /// here. On success, stores the parent's best path and replaces any earlier one.
        /// </summary>
        private bool ParseConsolidatedParentPathInfo(ConsolidatedChangeSetsParseResult result, ScmConsolidatedParentPathInfo parentPathInfo, 
            ScmConsolidatedChangesComponentReport consolidatedCSReport)
        {
            if (parentPathInfo == null || consolidatedCSReport == null || result == null || consolidatedCSReport.ItemChanges == null || consolidatedCSReport.ItemChanges.Length <= 0)
            {
                RTCTrace.Msg(TraceLevel.Error,
                             "ConsolidatedChangeSetsReportParser.ParseConsolidatedParentPathInfo(): Invalid input");
                return false;
            }


            if (String.IsNullOrEmpty(parentPathInfo.ItemId) || parentPathInfo.PossiblePaths == null || parentPathInfo.PossiblePaths.Length <= 0)
            {
                RTCTrace.Msg(TraceLevel.Error,
                             "ConsolidatedChangeSetsReportParser.ParseConsolidatedParentPathInfo(): One or more field of parent path info is invalid; returning");
                return false;
            }

            // Defaults to an empty string. For example, two possible paths with BestPathIndex 2 or
            // -1 leave it empty.
            result.ParentId2ParentPathMap[parentPathInfo.ItemId] = String.Empty;
            if (parentPathInfo.PossiblePaths != null && parentPathInfo.PossiblePaths.Length > 0 && parentPathInfo.BestPathIndex >= 0 && parentPathInfo.BestPathIndex < parentPathInfo.PossiblePaths.Length)
            {
                result.ParentId2ParentPathMap[parentPathInfo.ItemId] = parentPathInfo.PossiblePaths[parentPathInfo.BestPathIndex];
            }


            return true;
        }

        /// <summary>
        /// Validates one item's changes and fills the per-item maps. Handle id and type, Names and
        /// Changes are required; missing ParentIds is only logged. A change whose change set is
        /// unknown is logged but does not reject the item. An empty parent id rejects it after any
        /// earlier parent ids are in UnresolvedParentIds but before any per-item map is written.
        /// </summary>
        private bool ParseConsolidatedItemChanges(ConsolidatedChangeSetsParseResult result, ScmConsolidatedItemChanges affectedItem, 
            ScmConsolidatedChangesComponentReport consolidatedCompReport)
        {
            if (affectedItem == null || result == null || consolidatedCompReport == null)
            {
                RTCTrace.Msg(TraceLevel.Error,
                             "ConsolidatedChangeSetsReportParser.ParseConsolidatedItemChanges(): Invalid input");
                return false;
            }


            if (affectedItem.Handle == null || String.IsNullOrEmpty(affectedItem.Handle.ItemId) || String.IsNullOrEmpty(affectedItem.Handle.ItemType) || 
                affectedItem.Names == null || affectedItem.Names.Length <= 0 || affectedItem.Changes == null || affectedItem.Changes.Length <= 0)
            {
                RTCTrace.Msg(TraceLevel.Error,
                             "ConsolidatedChangeSetsReportParser.ParseConsolidatedItemChanges(): One or more field of item change info is invalid; returning");
                return false;
            }

            if (affectedItem.ParentIds == null || affectedItem.ParentIds.Length <= 0)
            {
                RTCTrace.Msg(TraceLevel.Error,
                             "ConsolidatedChangeSetsReportParser.ParseConsolidatedItemChanges(): ParentIds field of item change info is invalid; ignoring");
            }

            foreach (var change in affectedItem.Changes)
            {
                if (!ParseConsolidatedChangeInfo(result, change))
                {
                    RTCTrace.Msg(TraceLevel.Error,
                                 "ConsolidatedChangeSetsReportParser.ParseConsolidatedItemChanges(): Encountered an invalid change info; skipping");
                }
            }



            for (int i = 0; affectedItem.ParentIds != null && i < affectedItem.ParentIds.Length; i++)
            {
                string parentId = affectedItem.ParentIds[i];
                if (String.IsNullOrEmpty(parentId))
                {
                    RTCTrace.Msg(TraceLevel.Error,
                                 "ConsolidatedChangeSetsReportParser.ParseConsolidatedItemChanges(): Invalid parent item id");
                    return false;
                }

                // Each parent referred to is marked unresolved, even one resolved by an earlier
                // path report. This is why path reports are parsed after component reports.
                if (!result.UnresolvedParentIds.Contains(parentId))
                {
                    RTCTrace.Msg(TraceLevel.Info,
                                 String.Format(
                                     "ConsolidatedChangeSetsReportParser.ParseConsolidatedItemChanges(): Unresolved parent found; Id = {0}",
                                     parentId));
                    result.UnresolvedParentIds.Add(parentId);
                }
            }

            // Sorting uses the change sets registered so far, which include this component's
            // because they were added first.
            result.ItemId2SortedChangeSetsMap[affectedItem.Handle.ItemId] =
                ChangeSummaryUtil.SortChangeSets(affectedItem, result.ChangeSetId2ChangeSetInfoMap);

            // Each name or parent id defaults to an empty string and is replaced only when its
            // index falls inside the array. For example, Names of length 2 with FinalNameIndex 2
            // keeps an empty final name.
            result.ItemId2FinalNameMap[affectedItem.Handle.ItemId] = string.Empty;
            if (affectedItem.FinalNameIndex >= 0 && affectedItem.FinalNameIndex < affectedItem.Names.Length)
            {
                result.ItemId2FinalNameMap[affectedItem.Handle.ItemId] = affectedItem.Names[affectedItem.FinalNameIndex];
            }

            result.ItemId2InitialNameMap[affectedItem.Handle.ItemId] = string.Empty;
            if (affectedItem.InitialNameIndex >= 0 && affectedItem.InitialNameIndex < affectedItem.Names.Length)
            {
                result.ItemId2InitialNameMap[affectedItem.Handle.ItemId] = affectedItem.Names[affectedItem.InitialNameIndex];
            }

            result.ItemId2InitialParentIdMap[affectedItem.Handle.ItemId] = string.Empty;
            if (affectedItem.ParentIds != null && affectedItem.InitialParentIndex >= 0 && affectedItem.InitialParentIndex < affectedItem.ParentIds.Length)
            {
                result.ItemId2InitialParentIdMap[affectedItem.Handle.ItemId] = affectedItem.ParentIds[affectedItem.InitialParentIndex];
            }

            result.ItemId2FinalParentIdMap[affectedItem.Handle.ItemId] = string.Empty;
            if (affectedItem.ParentIds != null && affectedItem.FinalParentIndex >= 0 && affectedItem.FinalParentIndex < affectedItem.ParentIds.Length)
            {
                result.ItemId2FinalParentIdMap[affectedItem.Handle.ItemId] = affectedItem.ParentIds[affectedItem.FinalParentIndex];
            }


            // The list is created even when no parent is found for this item, so a component can
            // map to an empty list.
            if (!result.ComponentId2ParentEntriesMap.ContainsKey(consolidatedCompReport.ComponentId))
            {
                result.ComponentId2ParentEntriesMap[consolidatedCompReport.ComponentId] = new List<string>();
            }
            // Picks one parent for the component's entry list, trying in turn the final parent,
            // the initial parent, the only element when ParentIds has exactly one, and then the
            // ParentIndex of the state returned by GetFinalState. Example: with ParentIds [p1,
            // p2], FinalParentIndex -1 and InitialParentIndex 1, the result is p2.
            string parentItemId = result.ItemId2FinalParentIdMap[affectedItem.Handle.ItemId];

            if (String.IsNullOrEmpty(parentItemId))
            {
                parentItemId = result.ItemId2InitialParentIdMap[affectedItem.Handle.ItemId];
            }

            if (String.IsNullOrEmpty(parentItemId) && affectedItem.ParentIds != null && affectedItem.ParentIds.Length == 1)
            {
                parentItemId = affectedItem.ParentIds[0];
            }

            if (String.IsNullOrEmpty(parentItemId))
            {
                ScmConsolidatedStateInfo state = ChangeSummaryUtil.GetFinalState(affectedItem, result.ItemId2SortedChangeSetsMap[affectedItem.Handle.ItemId]);
                if (state != null && affectedItem.ParentIds != null && state.ParentIndex >= 0 && state.ParentIndex < affectedItem.ParentIds.Length)
                {
                    parentItemId = affectedItem.ParentIds[state.ParentIndex];
                }
            }

            // If every fallback fails, the item adds no parent entry.
            if (!String.IsNullOrEmpty(parentItemId))
            {
                List<string> parentEntries =
                    result.ComponentId2ParentEntriesMap[consolidatedCompReport.ComponentId];
                if (!parentEntries.Contains(parentItemId))
                {
                    parentEntries.Add(parentItemId);
                }
            }

            // Stored last, so items rejected above are absent from this map.
            result.ItemId2ItemChangesMap[affectedItem.Handle.ItemId] = affectedItem;

            return true;
        }

        /// <summary>
        /// Accepts a change only when its ChangeSetId is non-empty and already registered. The map
        /// collects entries across components, so a change set from a component parsed earlier also
        /// counts.
        /// </summary>
        private bool ParseConsolidatedChangeInfo(ConsolidatedChangeSetsParseResult result, ScmConsolidatedChangeInfo changeInfo)
        {
            if (changeInfo == null || result == null)
            {
                RTCTrace.Msg(TraceLevel.Error,
                             "ConsolidatedChangeSetsReportParser.ParseConsolidatedChangeInfo(): Invalid input");
                return false;
            }

            if (String.IsNullOrEmpty(changeInfo.ChangeSetId))
            {
                RTCTrace.Msg(TraceLevel.Error,
                             "ConsolidatedChangeSetsReportParser.ParseConsolidatedChangeInfo(): One or more field of item change info is invalid; returning");
                return false;
            }

            if (!result.ChangeSetId2ChangeSetInfoMap.ContainsKey(changeInfo.ChangeSetId))
            {
                RTCTrace.Msg(TraceLevel.Error,
                             String.Format(
                                 "ConsolidatedChangeSetsReportParser.ParseConsolidatedChangeInfo(): Change Set Info not found. Change Set Id = {0}; returning",
                                 changeInfo.ChangeSetId));
                return false;
            }

            return true;
        }
    }
}
