/*
 * Merges selected pending patches into local files: Run gathers each patch's change set id in list
 * order and makes one merge call through the first patch's copy file area, keeping the reply in
 * Result. A null or empty selection returns true without any server call.
 */
using System;
using System.Collections.Generic;

using com.ibm.team.filesystem.client.resources;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;

namespace com.ibm.team.filesystem.client.operations
{
    /// <summary>
    /// Merges pending patches into the sandbox files as local changes, in one call to the sandbox
    /// of the first patch.
    /// </summary>
    public class MergePatchOperation : AbstractOperation
    {
        private readonly List<PatchArtifact> patches;

        /// <summary>
        /// Null until a merge call returns; it stays null when the selection is empty.
        /// </summary>
        public MergePatchDTO Result { get; private set; }

        public MergePatchOperation(List<PatchArtifact> patches)
        {
            this.patches = patches;
        }

        public override Boolean Run(IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.MergePatchOperation_progress, 10);
            try
            {
                // Nothing selected was a patch: there is nothing to merge.
                if (patches == null || patches.Count == 0)
                {
                    // The early return still passes through finally, so Done closes the progress.
                    return true;
                }

                String[] pendingPatchIds = new String[patches.Count];
                int i = 0;
                foreach (PatchArtifact artifact in patches)
                {
                    pendingPatchIds[i++] = artifact.patch.ChangeSetItemId;
                }
                ParmsMergePatch parms = new ParmsMergePatch { pendingPatchIds = pendingPatchIds };

                monitor.Worked(2);
                ProgressMonitorUtil.CheckCancel(monitor);

                // Every patch id is sent through the first patch's copy file area.
                Result = FilesystemClient.DefaultInstance.MergePatches(patches[0].cfa, parms, new SubProgressMonitor(monitor, 8));
                return true;
            }
            finally
            {
                monitor.Done();
            }
        }
    }
}
