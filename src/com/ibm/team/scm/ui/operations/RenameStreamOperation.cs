/*
 * Renames a stream through the workspace rename call, then copies the new name into the stream's
 * DTO. Progress totals ten units: one before the cancel check, eight handed to the server call and
 * one on exit.
 */
using System;
using com.ibm.team.repository.common;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.common;
using com.ibm.team.filesystem.client;

namespace com.ibm.team.scm.ui.operations
{
    class RenameStreamOperation : AbstractOperation
    {
        public String NewName
        {
            get;
            private set;
        }
        public ITeamRepository Repository
        {
            get;
            private set;
        }
        public StreamWorkingCopy Stream
        {
            get;
            private set;
        }
        public Boolean IsCancellable
        {
            get;
            private set;
        }

        public RenameStreamOperation(ITeamRepository repository, StreamWorkingCopy stream, String newName)
        {
            this.Repository = repository;
            this.Stream = stream;
            this.NewName = newName;
            this.IsCancellable = true;
        }

        public override Boolean Run(IProgressMonitor monitor)
        {
            // The message is formatted before the rename, so it shows the old name.
            monitor = ProgressMonitorUtil.BeginWork(monitor, String.Format(SCMUILibraryResources.RENAME_STREAM_MESSAGE, this.Stream.DTO.Name), 10);
            try
            {
                monitor.Worked(1);
                if (monitor.Canceled)
                {
                    throw new OperationCanceledException();
                }

                // Streams are renamed with the same RenameWorkspace call, which is passed the
                // stream's DTO.
                FilesystemClient.DefaultInstance.RenameWorkspace(this.Repository, this.Stream.DTO, this.NewName, new SubProgressMonitor(monitor, 8));

                // Reached only after the server call returns; a throw leaves IsCancellable true
                // and the DTO's name unchanged.
                this.IsCancellable = false;
                this.Stream.DTO.Name = NewName;
                return true;
            }
            finally
            {
                monitor.Worked(1);
                monitor.Done();
            }
        }
    }
}
