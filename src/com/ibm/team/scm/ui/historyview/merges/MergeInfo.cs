/*
 * Lays out the lanes of a history graph one row at a time, each row recording which column every
 * live change set occupies. computeFirstRow seeds the shared state list from the first entry's
 * predecessors. computePredecessorRow is then called on the previous row's MergeInfo, with the
 * state list it left behind, to place the next entry. Columns keep their change set from row to
 * row, and null slots are reused before the list grows. Each returned row links back to the row it
 * was computed from.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows;
using System.Windows.Automation;
using System;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;
using System.Windows.Documents;
using com.ibm.team.filesystem.ui;
using com.ibm.team.scm.rich.rest.dto;

namespace com.ibm.team.scm.ui.historyview.merges
{
    /**
     * This class holds information about the output of SingleMergeInfoConverter.  We can then use this to generate further visualization
     * information
     */
    public sealed class MergeInfo
    {

        /// <summary>
        /// Column of each predecessor of the entry, in predecessor order; in the first row this is
        /// simply each predecessor's own index.
        /// </summary>
        private int[] merges;
        /// <summary>
        /// For each column of the new row, the index in afterStatesList it continues, or -1 for a
        /// new column; with a null entry, the non-null positions of afterStatesList.
        /// </summary>
        public int[] branches;
        /// <summary>
        /// Column of the entry itself: 0 in the first row, -1 when the entry is null.
        /// </summary>
        public int currentBranch;
        private int unchangedMerge;
        /// <summary>
        /// The MergeInfo that computePredecessorRow was called on, so rows chain back to the row
        /// they were derived from.
        /// </summary>
        private MergeInfo next;

        public MergeInfo(MergeInfo next, int currentBranch, int[] merges, int[] branches, int unchangedMerge) { // NO_UCD
            this.currentBranch = currentBranch;
            this.merges = merges;
            this.branches = branches;
            this.next = next;
            this.unchangedMerge = unchangedMerge;
        }

        /**
         * Returns position of an unchanged merge from outputs, or -1 if there is no unchanged merge
         */
        public int getUnchangedMerge()
        {
            return unchangedMerge;
        }

        public MergeInfo getNextInHistory()
        { // NO_UCD
            return next;
        }

        public int[] getMerges()
        {
            return this.merges;
        }

        public int[] getBranches() {
            return branches;
        }

        /*
         * Returns index of current branch in branches
         */
        public int getCurrentBranch() {
            return currentBranch;
        }

        /// <summary>
        /// The returned unchangedMerge is the last predecessor index whose id equals the entry's
        /// own id, or -1 if none does.
        /// </summary>
        public static MergeInfo computeFirstRow(ScmHistoryEntry entry, System.Collections.ArrayList outputStates) {
            string changeSetItemId;
            string[] predecessors;
            int[] merges;
            int currentBranch;
            int unchangedMerge;

            if (entry == null) {
                int zeroInt = 0;
                int[] emptyArr = new int[0];
                int[] oneInt = new int[1];
                return new MergeInfo(null, zeroInt, emptyArr, oneInt, -1);
            }

            changeSetItemId = entry.ChangeSetItemId;
            predecessors = entry.PredecessorChangeSetIds ?? new string[0];

            // outputStates is overwritten, not appended to; callers pass it on as afterStatesList
            // for the next row.
            outputStates.Clear();
            outputStates.AddRange(predecessors);

            merges = new int[predecessors.Length];
            currentBranch = -1;
            unchangedMerge = 0;

            foreach(string pred in predecessors)
            {
                merges[unchangedMerge] = unchangedMerge;
                // For example, predecessors [X, S] where S is the entry's own id give merges [0,
                // 1] and an unchanged merge of 1.
                if (pred.Equals(changeSetItemId))
                {
                    currentBranch = unchangedMerge;

                }
                unchangedMerge++;
            }
            return new MergeInfo(null, 0, merges, new int[0], currentBranch);
        }

        public MergeInfo computePredecessorRow(ScmHistoryEntry entry, System.Collections.ArrayList beforeStatesList, System.Collections.ArrayList afterStatesList)
        {
            if (entry == null)
            {
                // A null entry leaves beforeStatesList untouched and only reports which columns
                // are occupied.
                System.Collections.Generic.List<int> outputs = new System.Collections.Generic.List<int>();
                int position = 0;
                foreach(string afterState in afterStatesList){
                    if (afterState != null){
                        outputs.Add(position);
                    }
                    position++;
                }
                return new MergeInfo(this, -1, new int[0], outputs.ToArray(), -1);

            }

            //add op: convert string to index
            Hashtable afterStatesPositions = new Hashtable();
            System.Collections.Generic.LinkedList<int> extraPositions = new System.Collections.Generic.LinkedList<int>();
            int counter = 0;
            // First pass.  We use a LinkedList to track currently unused positions less than afterStatesList.  These will be reused for predecessors that are not in afterStatesList.  This removes gaps, and prevents us from tasking 1+ positions on every merge.
            foreach (string str in afterStatesList)
            {
                if (str != null)
                {
                    afterStatesPositions[str] = counter; 
                }
                else
                {
                    // Null slots are queued in ascending order, so the lowest free column is
                    // always reused first.
                    extraPositions.AddLast(counter);
                }
                counter++;
            }

            String[] predecessors = entry.PredecessorChangeSetIds ?? new String[0];
            // we process the lines on the right first, in case they are one of the several left lines we need to copy
            String changeSetItemId = entry.ChangeSetItemId;

            //add op: Set operation
            System.Collections.Generic.HashSet<string> uniqueStates = new System.Collections.Generic.HashSet<string>();
            foreach (string str in afterStatesList)
            {
                uniqueStates.Add(str);
            }
            // The entry's id is removed before the predecessors are added, so it survives only if
            // the entry lists itself as a predecessor.
            uniqueStates.Remove(changeSetItemId);
            foreach (string str in predecessors)
            {
                uniqueStates.Add(str);
            }
            uniqueStates.Remove(null);

            int currentBranch = -1;

            int beforeCount = afterStatesList.Count;
            // do code to get onLeft
            int onLeft;
            // The entry keeps its existing column; otherwise it takes the lowest free slot, and
            // failing that a new column at the end.
            if (afterStatesPositions.ContainsKey(changeSetItemId))
            {
                onLeft = (int)afterStatesPositions[changeSetItemId];
            }
            else
            {
                if (extraPositions.Count == 0)
                {
                    onLeft = beforeCount;
                    afterStatesPositions[changeSetItemId] = beforeCount;
                    beforeCount++;
                }
                else
                {
                    onLeft = extraPositions.First.Value;
                    extraPositions.RemoveFirst();
                    afterStatesPositions[changeSetItemId] = onLeft;
                }
                
            }

            int unchangedMerge = -1;
            // If the entry's id leaves the graph, its column goes to the front of the free list,
            // so a new predecessor can take the same column.
            if (uniqueStates.Contains(changeSetItemId)) {
                //check before adding change set to our assignments
                unchangedMerge = onLeft;
            }
            else
            {
                // if the current branch is gone, put this in first empty spot
                extraPositions.AddFirst(onLeft);
            }

            // second pass:  go through hashtable and figure out the stuff for uniqueStates, now that we sorted out changeSetItemId
            Hashtable uniqueStatesCoordinates = new Hashtable();
            // Existing states keep their column. New ones take free or appended columns in HashSet
            // enumeration order, which is not specified.
            foreach (String str in uniqueStates)
            {
                int position = 0;
                if (str != null && afterStatesPositions.ContainsKey(str))
                {
                    position = (int)afterStatesPositions[str];
                }else{
                    if (extraPositions.Count == 0)
                    {
                        position = beforeCount;
                        beforeCount++;
                    }
                    else
                    {
                        position = extraPositions.First.Value;
                        extraPositions.RemoveFirst();
                    }
                }
                if (str != null)
                {
                    uniqueStatesCoordinates[str] = position;
                }
            }


            System.Collections.Generic.List<int> merges = new System.Collections.Generic.List<int>();
            foreach (string pred in predecessors)
            {
                merges.Add((int)uniqueStatesCoordinates[pred]);

            }

            //add op: compute the correct position and reordering.
            int[] beforeStates = new int[beforeCount];
            // Columns that no state from afterStatesList continues stay at -1.
            for (int i = 0; i < beforeStates.Length; i++)
            {
                beforeStates[i] = -1;
            }
            counter = 0;
            foreach (string entryID in afterStatesList)
            {
                int position = 0;
                if (entryID != null && uniqueStatesCoordinates.ContainsKey(entryID))
                {
                    position = (int)uniqueStatesCoordinates[entryID];
                    int assign = position;
                    if (assign != -1)
                        beforeStates[assign] = counter;
                }
                counter++;
            }


            // Columns without a state stay null, and the next call treats them as free.
            string[] tmp = new string[beforeCount];
            for (int i = 0; i < tmp.Length; i++)
            {
                tmp[i] = null;
            }
            foreach (string entryID in uniqueStatesCoordinates.Keys)
            {
                counter = (int)uniqueStatesCoordinates[entryID];
                if (counter != -1)
                {
                    tmp[counter] = entryID;
                }
            }

            beforeStatesList.Clear();

            foreach (string state in tmp)
            {
                beforeStatesList.Add(state);
            }

            // Example: afterStatesList [C, B] and entry C with predecessors [A]. C keeps column 0,
            // which is then freed and given to A, while B keeps column 1. The result is merges
            // [0], branches [-1, 1], and beforeStatesList [A, B].
            MergeInfo output = new MergeInfo(this, onLeft, merges.ToArray(), beforeStates, unchangedMerge);

            // return stuff
            return output;


        }

    }
}
