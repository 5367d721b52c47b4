/*
 * Computes one row at a time of a change-history graph drawn in columns, where each column carries
 * one state id and links rows together. ComputeFirstRow starts the graph from a change's before
 * states. ComputePredecessorRow is then called on the newest row to build the row before it,
 * reusing free columns and opening new ones at the right. The caller's ArrayList of per-column
 * states is shared between calls: each call with a change overwrites it with the columns of the
 * row just built. Each new row links to the row it came from, which gets a back-link.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using com.ibm.team.scm.common;
using scm_resources=com.ibm.team.scm.ui.resources.SCMUILibraryResources;


namespace com.ibm.team.scm.ui.merges
{
    public sealed class MergeInfo
    {
        /// <summary>
        /// For each before state of this row's change, in the change's own order, the column that
        /// state occupies.
        /// </summary>
        private int[] merges;

        /// <summary>
        /// Indexed by this row's columns: the column in the after-states list that the line
        /// continues from, or -1 where nothing connects.
        /// </summary>
        public int[] branches;

        /// <summary>
        /// Column holding the change's after state, or -1 for a row with no change.
        /// </summary>
        public int currentBranch;

        private bool conflictPoint = false;

        /// <summary>
        /// Column where a before state equals the after state, so the state runs through the change
        /// unchanged; -1 when there is no such column.
        /// </summary>
        private int unchangedMerge;

        /// <summary>
        /// The row this one was computed from; ComputePredecessorRow passes itself here.
        /// </summary>
        private MergeInfo next;

        private MergeInfo previous;

        public MergeInfo(MergeInfo next, int currentBranch, int[] merges, int[] branches, int unchangedMerge)
        {
            this.currentBranch = currentBranch;
            this.merges = merges;
            this.branches = branches;
            this.next = next;
            // Keeps the rows doubly linked: the row this was computed from gets this one as its
            // previous row.
            if (next != null) { next.setPreviousInHistory(this); }
            this.unchangedMerge = unchangedMerge;
        }

        public int getUnchangedMerge() {
            return this.unchangedMerge;
        }

        public MergeInfo getNextInHistory() {
            return next;
        }

        public MergeInfo getPreviousInHistory() {
            return previous;
        }

        public void setPreviousInHistory(MergeInfo previous) {
            this.previous = previous;
        }

        public int[] getMerges()
        {
            return this.merges;
        }

        public int[] getBranches()
        {
            return this.branches;
        }

        public int getCurrentBranch()
        {
            return this.currentBranch;
        }

        /// <summary>
        /// With no change, this produces a single-column row with no merges and leaves outputStates
        /// untouched.
        /// </summary>
        public static MergeInfo ComputeFirstRow(ArrayList outputStates, IMergeStates change)
        {
            if (change == null) {
                int currentBranch = 0;
                int[] merges = new int[0];
                int[] branches = new int[1];
                return new MergeInfo(null, currentBranch, merges, branches, -1);
            }

            //Initialize merges and beforeStatesList
            string afterState = (change.GetAfterState());

            string[] beforeStates = change.GetBeforeStates() ?? new string[0];
            outputStates.Clear();
            // Seeds the shared column list so that column i holds before state i.
            outputStates.AddRange(beforeStates);

            //Compute the merges and branches for row 
            int[] merges_0 = new int[beforeStates.Length];
            int unchangedMerges_0 = -1;
            int branchCount = 0;
            foreach (string t in beforeStates) {
                merges_0[branchCount] = branchCount;
                // If several before states equal the after state, the last one's column wins.
                if (t.Equals(afterState)) { unchangedMerges_0 = branchCount; }
                branchCount++;
            }

            // The first row has nothing above it, so no column links back.
            int[] branches_0 = new int[0];

            return new MergeInfo(null, 0, merges_0, branches_0, unchangedMerges_0);

        }

        /**
         *  
         * 	beforeStates: the beforeStates array for the current row 
         *  afterStates: The afterStates array for the predecessor row
         *  change: The changeSet that generated this row 
         *  
         *  If you are trying to follow this please actually go grab an example.
         */
        public MergeInfo ComputePredecessorRow(ArrayList beforeStatesList, ArrayList afterStatesList, IMergeStates change)
        {
            // With no change, every occupied column simply passes through: for after states {a,
            // null, b} the branches are {0, -1, 2} and the current branch is -1.
            if (change == null)
            {
                var branches = new int[afterStatesList.Count];
                var index = 0;
                foreach (var state in afterStatesList)
                {
                    branches[index] = state != null ? index : -1;
                    index++;
                }

                return new MergeInfo(this, -1, new int[0], branches, -1);
            }

            // Maps each occupied column's state in the row above to its column index.
            Hashtable stateToBranch = new Hashtable();

            {
                // Empty slots in the row above, in left-to-right order; they are reused before any
                // new column is added.
                LinkedList<int> freeList = new LinkedList<int>();
                int index = 0;
                foreach (var state in afterStatesList)
                {
                    if (state != null)
                    {
                        stateToBranch[state] = index;
                    }
                    else
                    {
                        freeList.AddLast(index);
                    }

                    index++;
                }

                var beforeStates = change.GetBeforeStates() ?? new string[0];
                var afterState = change.GetAfterState();

                //Lets all of the beforeStates have a branchId, and lets us know how many new branches we will be adding.
                {
                    // Collects the states this row must carry: every state from the row above
                    // except the change's own result, plus all of the change's before states, with
                    // null dropped. If the after state is also a before state, it is added back
                    // here.
                    var affectedBeforeStates = new HashSet<string>();

                    foreach (string state in afterStatesList)
                    {
                        affectedBeforeStates.Add(state);
                    }

                    affectedBeforeStates.Remove(afterState);

                    foreach (var state in beforeStates)
                    {
                        affectedBeforeStates.Add(state);
                    }

                    affectedBeforeStates.Remove(null);

                    var afterStateBranchId = -1;
                    // New columns start just past the width of the row above.
                    var nextBranchId = afterStatesList.Count;
                    // The after state keeps its existing column if the row above already has it;
                    // otherwise it takes the first free slot or a new column.
                    if (afterState != null && stateToBranch.ContainsKey(afterState))
                    {
                        afterStateBranchId = (int)stateToBranch[afterState];
                    }
                    else
                    {
                        if (freeList.Count == 0)
                        {
                            afterStateBranchId = nextBranchId;
                            nextBranchId++;
                        }
                        else
                        {
                            afterStateBranchId = freeList.First.Value;
                            freeList.RemoveFirst();
                        }

                        if (afterState != null)
                        {
                            stateToBranch[afterState] = afterStateBranchId;
                        }
                    }

                    var unchangedMerge = -1;

                    // When the after state is also a before state, its column carries on through
                    // this row as the unchanged merge. Otherwise the column ends here and goes to
                    // the front of the free list, so the next new state reuses it.
                    if (afterState != null && affectedBeforeStates.Contains(afterState))
                    {
                        unchangedMerge = afterStateBranchId;
                    }
                    else
                    {
                        freeList.AddFirst(afterStateBranchId);
                    }

                    var beforeStateMapping = new Hashtable();

                    // States already placed keep their columns, and each new one takes the first
                    // free slot or the next new column. HashSet enumeration order is not
                    // specified, so which new state gets which free column is not fixed.
                    foreach (var state in affectedBeforeStates)
                    {
                        var branchId = 0;
                        if (state == null || !stateToBranch.ContainsKey(state))
                        {
                            if (freeList.Count == 0)
                            {
                                branchId = nextBranchId;
                                nextBranchId++;
                            }
                            else
                            {
                                branchId = freeList.First.Value;
                                freeList.RemoveFirst();
                            }
                        }
                        else
                        {
                            branchId = (int)stateToBranch[state];
                        }

                        if (state != null)
                        {
                            beforeStateMapping[state] = branchId;
                        }
                    }

                    // Merges list columns in the change's before-state order, not in column order.
                    var newBranchId = new List<int>();
                    foreach (var state in beforeStates)
                    {
                        newBranchId.Add((int)beforeStateMapping[state]);
                    }

                    // Example: after states {a, b}, change producing a from before states {c}.
                    // Column 0 holds a and is freed because a is not a before state. b keeps
                    // column 1, and c reuses column 0. The result is current branch 0, merges {0},
                    // branches {-1, 1}, unchanged merge -1, and the shared list becomes {c, b}.
                    var branches = new int[nextBranchId];
                    for (index = 0; index < branches.Length; index++)
                    {
                        branches[index] = -1;
                    }

                    index = 0;
                    foreach (var state in afterStatesList)
                    {
                        var branchId = 0;
                        if (state != null && beforeStateMapping.ContainsKey(state))
                        {
                            branchId = (int)beforeStateMapping[state];
                            var mappedBranch = branchId;

                            if (mappedBranch != -1)
                            {
                                // Links the carried state's new column back to its column in the
                                // row above.
                                branches[mappedBranch] = index;
                            }
                        }

                        index++;
                    }

                    // The new column list, with null marking free columns, so its width matches
                    // branches.
                    var outBranches = new string[nextBranchId];

                    index = 0;
                    for (; index < outBranches.Length; index++)
                    {
                        outBranches[index] = null;
                    }

                    foreach (string state in beforeStateMapping.Keys)
                    {
                        index = (int)beforeStateMapping[state];
                        if (index != -1)
                        {
                            outBranches[index] = state;
                        }
                    }

                    // Replaces the caller's list contents in place, so the same instance holds
                    // this row's columns after the call.
                    beforeStatesList.Clear();

                    foreach (var state in outBranches)
                    {
                        beforeStatesList.Add(state);
                    }

                    return new MergeInfo(this, afterStateBranchId, newBranchId.ToArray(), branches, unchangedMerge);
                }
            }
        }
        /// <summary>
        /// The row computations never set this flag; it stays false until setConflictPoint is
        /// called.
        /// </summary>
        public bool isConflictPoint()
        {
            return conflictPoint;
        }

        public void setConflictPoint(bool isConflictPoint)
        {
            conflictPoint = isConflictPoint;
        }

    }
}
