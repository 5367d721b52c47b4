/*
 * Declares two repository exception types: one records which components are out of sync, the other
 * carries only a message.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.repository;

namespace com.ibm.team.filesystem.common.exceptions
{
    public class WorkspaceOutofSyncException : TeamRepositoryException
    {
        public List<String> OutOfSyncComponents { get; private set; }

        public WorkspaceOutofSyncException(string message, List<String> outOfSyncComps)
            :  base (message)
        {
            // Copies into a new list, so later changes to the caller's list do not show here; a
            // null list throws at the foreach.
            this.OutOfSyncComponents = new List<string>();
            foreach (String comp in outOfSyncComps)
            {
                this.OutOfSyncComponents.Add(comp);
            }
        }
        
    }

    public class FlowTargetIsNotStreamException : TeamRepositoryException
    {
        public FlowTargetIsNotStreamException(string message)
            : base(message)
        { }
    }
}
