/*
 * Builds the view's record of one changed item from the consolidated change-set parse result held
 * by a ChangeSummaryViewModel. The constructor leaves every field empty, and Initialize must then
 * run to fill them. Initialize reads this item's report and the per-item maps by ItemId, and picks
 * a display name and parent path from initial, final or only-recorded values. When the item has a
 * single line of descent, it then overrides these with rename and reparent sources. Last, it
 * builds one review entry per sorted change and stores them in reverse order for ReviewEntries.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.filesystem.changesummary.view;
using com.ibm.team.filesystem.changesummary.resources;
using com.ibm.team.filesystem.changesummary.util;
using com.ibm.team.foundation.ui.labels;
using com.ibm.team.scm.rich.rest.dto;

namespace com.ibm.team.filesystem.changesummary.data
{
    /// <summary>
    /// One changed item in the view, with name, parent path, states and per-change-set review
    /// entries taken from the consolidated parse result.
    /// </summary>
    public class ChangeSummaryItemEntry
    {
        /// <summary>
        /// Copied from the report's UniqueStartingState and UniqueEndingState by Initialize, and
        /// empty until then.
        /// </summary>
        public string EstimatedInitialState { get; private set; }
        public string EstimatedFinalState { get; private set; }

        public bool SingleLineOfDescent { get; private set; }
        public bool IsIncomplete { get; private set; }

        public String ItemId { get; private set; }
        public String Name { get; private set; }
        /// <summary>
        /// Set only when the item has several names and no single line of descent, in which case
        /// Name stays empty; review entries then use this as their label.
        /// </summary>
        public String FallbackName { get; private set; }
        public String SourceName { get; private set; }
        public List<String> PotentialNames { get; private set; }

        /// <summary>
        /// Public setter that Initialize never touches, so the owner assigns it separately.
        /// </summary>
        public ChangeSummaryComponentEntry ParentComponent { get; set; }
        private string m_path = string.Empty;
        /// <summary>
        /// path of item with respect to parent/component root folder, always ends with '/'
        /// </summary>
        public String Path
        {
            get
            {
                return m_path;
            }
            // The stored value always ends with '/', so an empty path becomes "/".
            private set
            {
                m_path = value;
                // The value must be non-null because EndsWith is called on it; for example
                // "src/ui" is stored as "src/ui/".
                if (!m_path.EndsWith("/"))
                {
                    m_path += "/";
                }
            }
        }
        private string m_sourcePath = string.Empty;
        /// <summary>
        /// source path of the item with respect to parent/component root folder, always ends with '/'
        /// </summary>
        public String SourcePath
        {
            get
            {
                return m_sourcePath;
            }
            private set
            {
                m_sourcePath = value;
                if (!m_sourcePath.EndsWith("/"))
                {
                    m_sourcePath += "/";
                }
            }
        }
        /// <summary>
        /// Id of the parent whose path became Path; SourcePathItemId differs from it only after a
        /// reparent change is applied.
        /// </summary>
        public String PathItemId { get; private set; }
        public String SourcePathItemId { get; private set; }
        /// <summary>
        /// Filled only when neither map gives a parent and the report lists several parent ids, one
        /// normalised path per id.
        /// </summary>
        public List<String> PotentialPaths { get; private set; }
        
        public ScmHandle ItemHandle { get; private set;}
        /// <summary>
        /// These stay empty when the first sorted change has no before state or the last has no
        /// after state.
        /// </summary>
        public String AggregatedInitialStateId { get; private set; }
        public String AggregatedFinalStateId { get; private set; }

        private List<ChangeSummaryReviewEntry> m_reviewEntries = new List<ChangeSummaryReviewEntry>();
        public ChangeSummaryReviewEntry[] ReviewEntries
        {
            // Returns a new array on each read, so callers can't add to or remove from the stored
            // list.
            get {return m_reviewEntries.ToArray();}
        }

        /// <summary>
        /// All strings start empty and Path and SourcePath start as "/", until Initialize fills
        /// them from the model.
        /// </summary>
        public ChangeSummaryItemEntry(string itemId)
        {
            m_reviewEntries.Clear();

            ItemId = itemId;
            ItemHandle = null;
            EstimatedInitialState = "";
            EstimatedFinalState = "";
            SingleLineOfDescent = false;
            IsIncomplete = false;
            AggregatedInitialStateId = "";
            AggregatedFinalStateId = "";
            PotentialNames = new List<String>();
            PotentialPaths = new List<String>();
            FallbackName = string.Empty;
            Name = string.Empty;
            SourceName = string.Empty;
            Path = string.Empty;
            SourcePath = string.Empty;
            PathItemId = string.Empty;
            SourcePathItemId = string.Empty;
        }

        /// <summary>
        /// Throws KeyNotFoundException unless the parse result's maps contain this item's id;
        /// rebuilds all derived fields from scratch on every call.
        /// </summary>
        public void Initialize(ChangeSummaryViewModel model)
        {
            ConsolidatedChangeSetsParseResult parseResult = model.ConsolidatedChangeSetsParseResult;
            // The report's Names and ParentIds arrays are what the NameIndex and ParentIndex
            // values of states point into later on.
            ScmConsolidatedItemChanges changesReport = parseResult.ItemId2ItemChangesMap[ItemId];
            // Cleared so a repeated Initialize doesn't add a second set of review entries.
            m_reviewEntries.Clear();

            ItemHandle = changesReport.Handle;
            
            EstimatedInitialState = changesReport.UniqueStartingState;
            EstimatedFinalState = changesReport.UniqueEndingState;
            
            SingleLineOfDescent = changesReport.SingleLineOfDescent;            
            
            if (changesReport.Changes != null)
            {
                // An item is incomplete when it has several changes that do not form a single line
                // of descent.
                IsIncomplete = changesReport.Changes.Length > 1 && !changesReport.SingleLineOfDescent;
            }
            else
            {
                IsIncomplete = false;
            }

            // Fresh lists and an empty FallbackName, so values from an earlier call don't survive
            // a re-initialize.
            PotentialNames = new List<String>();
            PotentialPaths = new List<String>();
            FallbackName = string.Empty;
            if (changesReport.Names == null || changesReport.Names.Length <= 0)
            {
                Name = string.Empty;
                SourceName = string.Empty;
            }
            else
            {
                // Name order: the initial name, then the final name, then the only name, then the
                // last name. With several names and no single line, only FallbackName is set and
                // Name stays empty.
                string uniqueName = parseResult.ItemId2InitialNameMap[ItemId];
                // A null or empty initial name counts as missing, and the final name map is tried
                // next.
                if (string.IsNullOrEmpty(uniqueName))
                {
                    uniqueName = parseResult.ItemId2FinalNameMap[ItemId];
                }
                if (!string.IsNullOrEmpty(uniqueName))
                {
                    Name = uniqueName;
                    SourceName = Name;
                }
                else if (changesReport.Names.Length == 1)
                {
                    Name = changesReport.Names[0];
                    SourceName = Name;
                }
                else
                {
                    // The last name is the name at the final state that ChangeSummaryUtil finds
                    // among the sorted changes; without one it is the Unknown literal.
                    var lastName = GetLastName(changesReport, parseResult.ItemId2SortedChangeSetsMap[ItemId]);
                    if (changesReport.SingleLineOfDescent)
                    {
                        Name = lastName;
                        SourceName = Name;
                    }
                    else
                    {
                        FallbackName = lastName;
                    }
                }
            }

            // Assigning through the setter stores "/", so Path is never empty after this line.
            Path = string.Empty;
            // The parent is chosen in the same order as the name: initial parent first, then final
            // parent.
            String uniqueParentId = parseResult.ItemId2InitialParentIdMap[ItemId];
            if (string.IsNullOrEmpty(uniqueParentId))
            {
                uniqueParentId = parseResult.ItemId2FinalParentIdMap[ItemId];
            }
            // With no known initial or final parent, a single recorded parent is used; with
            // several, each parent path goes to PotentialPaths and Path stays "/".
            if (string.IsNullOrEmpty(uniqueParentId))
            {
                if (changesReport.ParentIds.Length == 1)
                {
                    uniqueParentId = changesReport.ParentIds[0];
                    string uniquePath = string.Empty;
                    // A parent id missing from the path map gives an empty path, which the setter
                    // turns into "/"; for example a lone parent "P1" with no mapped path gives
                    // Path "/" and PathItemId "P1".
                    if (parseResult.ParentId2ParentPathMap.ContainsKey(uniqueParentId))
                    {
                        uniquePath = parseResult.ParentId2ParentPathMap[uniqueParentId];
                    }
                    Path = uniquePath;
                    SourcePath = Path;
                    PathItemId = uniqueParentId;
                    SourcePathItemId = PathItemId;
                }
                else
                {
                    foreach (string uniqueId in changesReport.ParentIds)
                    {
                        string uniquePath = string.Empty;
                        if (parseResult.ParentId2ParentPathMap.ContainsKey(uniqueId))
                        {
                            uniquePath = parseResult.ParentId2ParentPathMap[uniqueId];
                        }
                        // Normalised by hand because PotentialPaths doesn't go through the Path
                        // setter; "docs" becomes "docs/".
                        if (!uniquePath.EndsWith("/"))
                        {
                            uniquePath += "/";
                        }
                        PotentialPaths.Add(uniquePath);
                    }
                }
            }
            else
            {
                string uniquePath = string.Empty;
                if (parseResult.ParentId2ParentPathMap.ContainsKey(uniqueParentId))
                {
                    uniquePath = parseResult.ParentId2ParentPathMap[uniqueParentId];
                }
                Path = uniquePath;
                SourcePath = Path;
                PathItemId = uniqueParentId;
                SourcePathItemId = PathItemId;
            }

            // Sorted changes for the item, which may be null; the aggregate and rename/reparent
            // steps below read from this array.
            ScmConsolidatedChangeInfo[] changes = parseResult.ItemId2SortedChangeSetsMap[ItemId];

            // Changes are in sorted order, so the first change's before state and the last
            // change's after state bound the aggregate.
            if (changes != null && changes.Length > 0)
            {
                if(changes[0].BeforeState != null)
                {
                    AggregatedInitialStateId = changes[0].BeforeState.StateId;
                }
                // With three changes, the before state of index 0 and the after state of index 2
                // are used.
                int lastItemChangeIndex = changes.Length - 1;
                if(changes[lastItemChangeIndex].AfterState != null)
                {
                    AggregatedFinalStateId = changes[lastItemChangeIndex].AfterState.StateId;
                }
            }
            if(changesReport.SingleLineOfDescent)
            {
                // Renames and reparents are applied only when both a unique starting and ending
                // state exist; the first matching change sets the source values.
                if (!changesReport.SingleLineOfDescent
                    || (!string.IsNullOrEmpty(changesReport.UniqueStartingState) && !string.IsNullOrEmpty(changesReport.UniqueEndingState)))
                {
                    foreach (var changeInfo in changes)
                    {
                        // Only the first rename change counts. For example, a rename from a.txt to
                        // b.txt gives Name b.txt from the final name map and SourceName a.txt.
                        if (ChangeSummaryUtil.IsRenameChange(changeInfo.Kind))
                        {
                            Name = parseResult.ItemId2FinalNameMap[ItemId];
                            // The source name and source parent are looked up through the before
                            // state's indexes into the report's Names and ParentIds arrays.
                            SourceName = changesReport.Names[changeInfo.BeforeState.NameIndex];
                            break;
                        }
                    }
                    // A separate loop, so the first reparent is found whether or not a rename came
                    // before it.
                    foreach (var changeInfo in changes)
                    {
                        if (ChangeSummaryUtil.IsReparentChange(changeInfo.Kind))
                        {
                            // The final parent becomes Path and PathItemId, and the parent at the
                            // change's before-state index becomes SourcePath and SourcePathItemId,
                            // so the view can show where the item moved from.
                            String uniqueId = parseResult.ItemId2FinalParentIdMap[ItemId];
                            string uniquePath = string.Empty;
                            if (parseResult.ParentId2ParentPathMap.ContainsKey(uniqueId))
                            {
                                uniquePath = parseResult.ParentId2ParentPathMap[uniqueId];
                            }
                            Path = uniquePath;
                            PathItemId = uniqueId;
                            String uniqueSourceId = changesReport.ParentIds[changeInfo.BeforeState.ParentIndex];
                            string uniqueSourcePath = string.Empty;
                            if (parseResult.ParentId2ParentPathMap.ContainsKey(uniqueSourceId))
                            {
                                uniqueSourcePath = parseResult.ParentId2ParentPathMap[uniqueSourceId];
                            }
                            SourcePath = uniqueSourcePath;
                            SourcePathItemId = uniqueSourceId;
                            break;
                        }
                    }
                }
            }

            // The same sorted array as above is read again; when it is null or empty,
            // m_reviewEntries stays empty.
            ScmConsolidatedChangeInfo[] allchanges = parseResult.ItemId2SortedChangeSetsMap[ItemId];
            // Capacity matches the change count, or zero when there are no changes.
            List<ChangeSummaryReviewEntry> reviewEntries = new List<ChangeSummaryReviewEntry>(allchanges != null ? allchanges.Length : 0);
            if (allchanges != null && allchanges.Length > 0)
            {
                foreach (ScmConsolidatedChangeInfo changeInfo in allchanges)
                {                    
                    string changeSetId = changeInfo.ChangeSetId;
                    string comment = string.Empty;
                    string owner = string.Empty;
                    string timestamp = string.Empty;
                    // With no change-set info the comment and timestamp stay empty and the author
                    // stays null, yet the entry is still added.
                    if (parseResult.ChangeSetId2ChangeSetInfoMap.ContainsKey(changeSetId))
                    {
                        comment = parseResult.ChangeSetId2ChangeSetInfoMap[changeSetId].Comment;
                        timestamp = parseResult.ChangeSetId2ChangeSetInfoMap[changeSetId].LastChangeDate;
                    }
                    string initialStateId = null;
                    if (changeInfo.BeforeState != null)
                    {
                        initialStateId = changeInfo.BeforeState.StateId;
                    }
                    string finalStateId = null;
                    if (changeInfo.AfterState != null)
                    {
                        finalStateId = changeInfo.AfterState.StateId;
                    }
                    ScmHandle author = null;
                    if (parseResult.ChangeSetId2ChangeSetInfoMap.ContainsKey(changeSetId))
                    {
                        ScmConsolidatedChangeSetInfo changeSetInfo = parseResult.ChangeSetId2ChangeSetInfoMap[changeSetId];
                        author = changeSetInfo.Author;
                    }
                    String[] predecessors = null;
                    if (changeInfo.PredecessorIndices != null)
                    {
                        predecessors = new String[changeInfo.PredecessorIndices.Length];
                        // These indices point into the report's Changes array, not into the sorted
                        // array. Indices [0, 2] give the change set ids of Changes[0] and
                        // Changes[2].
                        for (int i = 0; i < changeInfo.PredecessorIndices.Length; i++)
                        {
                            // Fills predecessors with the change set id of the report's change at
                            // each value in PredecessorIndices.
                            predecessors[i] = changesReport.Changes[changeInfo.PredecessorIndices[i]].ChangeSetId;
                        }
                    }
                    else
                    {
                        predecessors = null;
                    }
                    // An empty timestamp is still passed to the label provider when no change-set
                    // info was found.
                    var timestampLabel = DateLabelProvider.GetDateLabel(timestamp);
                    // Uses FallbackName as the label when no unique name was found.
                    reviewEntries.Add(new ChangeSummaryReviewEntry(changeSetId, comment, timestampLabel, ItemHandle, string.IsNullOrEmpty(Name) ? FallbackName : Name, initialStateId, finalStateId, author, predecessors, changeInfo.MergeStates));
                }
                // Stores entries in reverse of the sorted change order.
                for (int i = reviewEntries.Count - 1; i >= 0; i--)
                {
                    m_reviewEntries.Add(reviewEntries[i]);
                }
            }
        }

        /// <summary>
        /// Returns the name at the final state's name index, or the Unknown literal when no final
        /// state is found.
        /// </summary>
        private string GetLastName(ScmConsolidatedItemChanges changesReport, ScmConsolidatedChangeInfo[] changes)
        {
            ScmConsolidatedStateInfo finalState = null;
            // The final state is resolved by ChangeSummaryUtil from the report and the sorted
            // changes, and its NameIndex selects an entry in Names.
            finalState = ChangeSummaryUtil.GetFinalState(changesReport, changes);
            if (finalState != null)
            {
                var termIndex = finalState.NameIndex;
                return changesReport.Names[termIndex];
            }
            return ChangeSummaryViewResources.Unknown_Literal;
        }

        private void SortReviewEntries(List<ChangeSummaryReviewEntry> reviewEntries)
        {
            // Orders entries newest first by comparing entry2 with entry1. For example, entries
            // stamped in 2019 and 2021 end up with the 2021 one first, and an unparsable stamp
            // sorts last as the epoch.
            reviewEntries.Sort(
                delegate(ChangeSummaryReviewEntry entry1, ChangeSummaryReviewEntry entry2)
                {
                    return ParseTimeStamp(entry2.LastModifiedTimeStamp).CompareTo(ParseTimeStamp(entry1.LastModifiedTimeStamp));
                }
            );
        }

        /// <summary>
        /// Missing or unparsable timestamps sort as the Unix epoch, i.e. as oldest.
        /// </summary>
        private DateTime ParseTimeStamp(string timestamp)
        {
            DateTime distantPast = new DateTime(1970, 01, 01, 0, 0, 0, 0);
            // Null or empty input skips parsing. Only FormatException is caught, so any other
            // exception from DateTime.Parse still propagates to the sort.
            if (!string.IsNullOrEmpty(timestamp))
            {
                try
                {
                    return DateTime.Parse(timestamp);
                }
                catch (FormatException)
                {
                }
            }
            return distantPast;
        }      
    }
}
