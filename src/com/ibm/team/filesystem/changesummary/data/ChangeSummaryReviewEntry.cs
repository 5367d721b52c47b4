using com.ibm.team.scm.common;
using System.Collections.Generic;
using com.ibm.team.scm.rich.rest.dto;

namespace com.ibm.team.filesystem.changesummary.data
{
    public class ChangeSummaryReviewEntry : IMergeStates
	{
        /// <summary>
        /// Gets the id.
        /// </summary>
        /// <value>
        /// The id.
        /// </value>
        public string ItemId { get; private set; }
       
        /// <summary>
        /// Gets the comment.
        /// </summary>
        /// <value>
        /// The comment.
        /// </value>
        public string Comment { get; private set; }
       
        /// <summary>
        /// Gets the last Modified Time Stamp.
        /// </summary>
        /// <value>
        /// The last Modified Time Stamp.
        /// </value>
        public string LastModifiedTimeStamp { get; private set; }
       
        /// <summary>
        /// Gets the versionable handle.
        /// </summary>
        /// <value>
        /// The versionable handle.
        /// </value>
        public ScmHandle VersionableHandle { get; private set; }

        /// <summary>
        /// Gets the item entry name.
        /// </summary>
        /// <value>
        /// The item entry name.
        /// </value>
        public string ItemEntryName { get; private set; }
       
        /// <summary>
        /// Gets the before state.
        /// </summary>
        /// <value>
        /// The before state.
        /// </value>
        public string BeforeStateId { get; private set; }
       
        /// <summary>
        /// Gets the after state.
        /// </summary>
        /// <value>
        /// The after state.
        /// </value>
        public string AfterStateId { get; private set; }

        /// <summary>
        /// Gets the predecessor ids
        /// </summary>
        /// <value>
        /// The predecessor ids
        /// </value>
        public string[] PredecessorChangeSetIds { get; private set; }
       
        /// <summary>
        /// Gets the contributor handle.
        /// </summary>
        /// <value>
        /// The contributor handle
        /// </value>
        public ScmHandle ContributorHandle
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the merge states.
        /// </summary>
        /// <value>
        /// The merge states.
        /// </value>
        public ScmConsolidatedStateInfo[] MergeStates { get; private set; }
        
        /// <summary>
        /// Takes the change set id as the entry's ItemId, so ItemId names the change set rather
        /// than the file; the file is identified by VersionableHandle. Arrays are stored as passed,
        /// with no copy.
        /// </summary>
        public ChangeSummaryReviewEntry(string changeSetId, string comment, string lastModifiedTimeStamp,
            ScmHandle versionableHandle, string name, string beforeStateId, string afterStateId, ScmHandle contributorHandle,
            string[] predecessorChangeSetIds, ScmConsolidatedStateInfo[] mergeStates)
		{
            ItemId = changeSetId;
            Comment = comment;
            LastModifiedTimeStamp = lastModifiedTimeStamp;
            VersionableHandle = versionableHandle;
            ItemEntryName = name;
            BeforeStateId = beforeStateId;
            AfterStateId = afterStateId;
            ContributorHandle = contributorHandle;
			PredecessorChangeSetIds = predecessorChangeSetIds;
            MergeStates = mergeStates;
		}

        /// <summary>
        /// Supplies the after state for the merge graph through IMergeStates.
        /// </summary>
        public string GetAfterState()
        {
            return AfterStateId;
        }

        /// <summary>
        /// Lists every state the after state derives from: merge states first, in array order, then
        /// BeforeStateId last. Null merge entries and null or empty ids are skipped, so the result
        /// can be empty but is never null. For example, merges {m1, m2} with before b give {m1, m2,
        /// b}.
        /// </summary>
        public string[] GetBeforeStates()
        {
            List<string> merges = new List<string>();
            if (MergeStates != null)
            {
                foreach(ScmConsolidatedStateInfo mergeInfo in MergeStates)
                {
                    if(mergeInfo != null)
                    {
                        string mergeStateId = mergeInfo.StateId;
                        if (!string.IsNullOrEmpty(mergeStateId)) 
                            merges.Add(mergeStateId);
                    }
                }
            }
            // The before state goes at the end, after any merge states, so callers that read the
            // merge states see them first.
            if(!string.IsNullOrEmpty(BeforeStateId))
                merges.Add(BeforeStateId);
            return merges.ToArray();
        }
    }
}
