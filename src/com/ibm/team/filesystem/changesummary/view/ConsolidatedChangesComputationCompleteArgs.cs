/*
 * Event arguments that carry the outcome of a consolidated-changes computation: the change set
 * wrappers and a nullable status, both fixed at construction.
 */
using System;
using com.ibm.team.scm.common.wrappers;

namespace com.ibm.team.filesystem.changesummary.view
{
    internal class ConsolidatedChangesComputationCompleteArgs : EventArgs
    {
        internal Boolean? Status { get; private set; }

        internal ChangeSetWrapper[] ChangeSetWrappers { get; private set; }

        internal ConsolidatedChangesComputationCompleteArgs(ChangeSetWrapper[] csWrappers, Boolean? status)
        {
            ChangeSetWrappers = csWrappers;
            Status = status;
        }
    }
}
