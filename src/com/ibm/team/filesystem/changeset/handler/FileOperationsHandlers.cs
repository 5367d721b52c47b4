/*
 * Carries one change from a change set to the compare editor. Arguments wraps a ChangeSyncDTO and
 * exposes its state ids, item id, name and add/delete/move flags, along with routing fields that
 * callers fill in directly. OpenInCompareEditor is the work function run under an operation
 * runner: it chooses a move-aware compare or a raw before/after compare and reports progress in 60
 * units. RunCompleted is the matching completion callback: it turns the two local exception types
 * into info dialogs and sends any other error to the shared error handler.
 */
using System;
using com.ibm.team.repository.common;
using com.ibm.team.filesystem.changeset.data;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.changeset.resources;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.scm.common;
using com.ibm.team.filesystem.rest.client.sync;

using com.ibm.team.scm.common.wrappers;
using System.Windows;
using com.ibm.team.filesystem.changeset.ui;
using com.ibm.team.filesystem.changeset.util;
using com.ibm.team.filesystem.client.operations;
namespace com.ibm.team.filesystem.changeset.handler {
    internal class Arguments {
        private ChangeSyncDTO dto;
        /// <summary>
        /// These public fields are filled in by the caller after construction. Only repositoryURL
        /// and componentID are checked by areArgsValidForCompare; workspaceID and changesetID are
        /// not.
        /// </summary>
        public string repositoryURL;
        public string workspaceID;
        public string componentID;
        public string changesetID;

        /// <summary>
        /// The DTO pass-through properties dereference dto directly and throw
        /// NullReferenceException when it is null, so validity should be checked before they are
        /// read.
        /// </summary>
        public string BeforeStateID
        {
            get
            {
                return dto.BeforeStateId;
            }
        }

        public string AfterStateID
        {
            get
            {
                return dto.AfterStateId;
            }
        }

        public string FileItemID
        {
            get
            {
                return dto.VersionableItemId;
            }
        }

        public string FileName
        {
            get
            {
                return dto.VersionableName;
            }
        }
        public bool IsAddType
        {
            get
            {
                return dto.AddType;
            }
        }
        public bool IsDeleteType
        {
            get
            {
                return dto.DeleteType;
            }
        }
        public bool IsMove
        {
            get
            {
                return dto.MoveType;
            }
        }

        public ChangeSyncDTO Dto
        {
            get
            {
                return dto;
            }
            private set
            {
                this.dto = value;
            }
        }

        public bool areArgsValidForCompare()
        {
            // dto is tested first, so short-circuiting stops before FileItemID and FileName would
            // dereference a null DTO. The before and after state ids are not required here.
            if (dto == null || repositoryURL == null || componentID == null || FileItemID == null || FileName == null)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Only the DTO is set; the public routing fields start out null until the caller assigns
        /// them.
        /// </summary>
        public Arguments(ChangeSyncDTO dto)
        {
            this.Dto = dto;
        }

    }

    /// <summary>
    /// A marker exception with no message. RunCompleted recognizes it by type and shows an info
    /// dialog in place of the generic error report.
    /// </summary>
    class LocalFileNotFoundException : Exception
    {
        public LocalFileNotFoundException() : base()
        {
        }
    }

    /// <summary>
    /// A marker exception handled the same way, with a file-deleted info message.
    /// </summary>
    class FileDeletedException : Exception
    {
        public FileDeletedException() : base()
        {
        }
    }
    
    /// <summary>
    /// Contains static methods that take a changeset change and dispatch operation on it.
    /// </summary>
    static class FileOperationsHandlers
    {

        public static Object OpenInCompareEditor(Arguments arg, IProgressMonitor monitor)
        {
            // The total of 60 units splits into 10 for Util.GetCFA and 50 for opening the editor,
            // matching the two SubProgressMonitors in each branch.
            monitor = ProgressMonitorUtil.BeginWork(monitor, ChangeSetExplorerResources.OpeningCompareEditor,
                                                    60);
            try
            {
                // Moves pass the whole DTO to OpenOnChangeSync; all other changes are opened from
                // explicit item and state ids.
                if (arg.IsMove)
                {
                    OpenCompareEditor.OpenOnChangeSync(arg.repositoryURL,
                                                       Util.GetCFA(new SubProgressMonitor(
                                                           monitor, 10), true),
                                                       arg.Dto,
                                                       new SubProgressMonitor(
                                                           monitor,
                                                           50));
                }
                else
                {
                    String beforeStateId;
                    beforeStateId = arg.BeforeStateID;
                    // A null or empty before-state id falls back to the DTO's LastMergeState as
                    // the left side of the compare.
                    if (String.IsNullOrEmpty(beforeStateId))
                    {
                        beforeStateId = arg.Dto.LastMergeState;
                    }
                    // The same FileName is passed as the name for both the before side and the
                    // after side.
                    OpenCompareEditor.OpenOnRawChange(arg.repositoryURL,
                                                      Util.GetCFA(new SubProgressMonitor(monitor, 10), true),
                                                      arg.FileItemID, beforeStateId,
                                                      arg.FileName,
                                                      arg.AfterStateID,
                                                      arg.FileName,
                                                      new SubProgressMonitor(
                                                          monitor, 50));

                }
            }
            finally
            {
                // Done runs in finally, so the monitor is closed even when opening the editor
                // throws; the exception still leaves the method.
                monitor.Done();
            }

            // The result is always null, which is what RunCompleted's result parameter expects.
            return null;
        }



        /// <summary>
        /// Completion callback for the compare editor operation.
        /// </summary>
        /// <param name="arg">the arguments</param>
        /// <param name="result">should be null</param>
        /// <param name="cancelled">are we cancelled?</param>
        /// <param name="error">if not cancelled, the error object</param>
        public static void RunCompleted(Arguments arg, Object result, bool cancelled,
                                                Exception error)
        {
            // Cancellation shows nothing, even when an error object was also supplied.
            if (cancelled)
            {
                return;
            }
            else if (error is LocalFileNotFoundException)
            {
                MessageDialog.Info(ChangeSetExplorerResources.ToolWindowTitle,
                                   ChangeSetExplorerResources.LocalFileNotFound);
            }
            else if(error is FileDeletedException)
            {
                MessageDialog.Info(ChangeSetExplorerResources.ToolWindowTitle,
                                   ChangeSetExplorerResources.FileDeleted);
            }
            else if (error != null)
            {
                // Any other exception is reported with the compare-editor title and the generic
                // files-operation message.
                ExceptionHandler.Handle(ChangeSetExplorerResources.CompareEditor,
                                        ChangeSetExplorerResources.ErrorFilesOperation,
                                        error);
            }
        }

        
    }
}
