/*
 * Opens a compare view for a single file change, either in the built-in editor or in an external
 * tool, and turns the outcome into messages for the user. The two public openers differ only in
 * the flag they pass to RunCompareOperation, which reports progress and hands off to
 * OpenCompareEditor. RunCompleted receives the result, the cancel flag and the error of such a run
 * afterwards.
 */
using System;
using System.Windows;
using com.ibm.team.filesystem.ui.data;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.ui;
using com.ibm.team.filesystem.client;
using com.ibm.team.repository.client;
using com.ibm.team.filesystem.ui;
using com.ibm.team.filesystem.client.operations;

namespace com.ibm.team.filesystem.ui.handler
{
/// <summary>
/// Has no message or data; RunCompleted recognizes it by type alone and shows the LocalFileNotFound
/// notice.
/// </summary>
class LocalFileNotFoundException : Exception
{
    public LocalFileNotFoundException()
        : base()
    {
    }
}

/// <summary>
/// Also recognized only by type; RunCompleted maps it to the FileDeleted notice.
/// </summary>
class FileDeletedException : Exception
{
    public FileDeletedException()
        : base()
    {
    }
}

static class FileOperationsHandlers
{

    public static object OpenInCompareEditor(Arguments arg, IProgressMonitor monitor)
    {
        return FileOperationsHandlers.RunCompareOperation(arg, false, monitor);
    }

    public static object OpenInExternalCompareTool(Arguments arg, IProgressMonitor monitor)
    {
        return FileOperationsHandlers.RunCompareOperation(arg, true, monitor);
    }

    /// <summary>
    /// Checks run in order: a cancelled run shows nothing even if an error is set, the two local
    /// exception types and the external-preferences failure each get their own handling, and any
    /// other non-null error goes to the general handler; a null error without a cancel shows
    /// nothing.
    /// </summary>
    public static void RunCompleted(Arguments arg, object result, bool cancelled, Exception error)
    {
        if (cancelled)
        {
            return;
        }

        if (error is LocalFileNotFoundException)
        {
            MessageDialog.Info(FilesystemUILibraryResources.CompareEditor, FilesystemUILibraryResources.LocalFileNotFound);
            return;
        }

        if (error is FileDeletedException)
        {
            MessageDialog.Info(FilesystemUILibraryResources.CompareEditor, FilesystemUILibraryResources.FileDeleted);
            return;
        }

        if (error is ExternalComparePreferencesException)
        {
            CompareUtility.HandleExternalCompareFailure((error as ExternalComparePreferencesException).error);
            return;
        }

        if (error != null)
        {
            ExceptionHandler.Handle(FilesystemUILibraryResources.CompareEditor, FilesystemUILibraryResources.ErrorFilesOperation, error);
        }
    }

    public static object RunCompareOperation(Arguments arg, bool externalCompareEditor, IProgressMonitor monitor)
    {
        // Total work is 60 units: 10 go to the Util.GetCFA call and 50 to opening the compare
        // view, in either branch.
        monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemUILibraryResources.OpeningCompareEditor, 60);

        try
        {
            if (arg.IsMove)
            {
                // A move is opened from the whole Dto rather than from a pair of before and after
                // state IDs.
                OpenCompareEditor.OpenOnChangeSync(arg.repositoryURL,
                    Util.GetCFA(new SubProgressMonitor(monitor, 10), true), arg.Dto, externalCompareEditor,
                    new SubProgressMonitor(monitor, 50));
            }
            else
            {
                String before = arg.BeforeStateID;
                // A null or empty before-state ID falls back to the Dto's last merge state, so
                // that merge state is compared against AfterStateID.
                if ((before == null) || "".Equals(before))
                {
                    before = arg.Dto.LastMergeState;
                }
                // The same FileName labels both sides, so only the state IDs differ between them.
                OpenCompareEditor.OpenOnRawChange(arg.repositoryURL,
                    Util.GetCFA(new SubProgressMonitor(monitor, 10), true), arg.FileItemID,
                    before, arg.FileName,
                    arg.AfterStateID, arg.FileName,
                    externalCompareEditor,
                    new SubProgressMonitor(monitor, 50));
            }
        }
        finally
        {
            // Done runs even when opening throws, so the monitor is closed before the exception
            // propagates.
            monitor.Done();
        }
        // The method produces no value; every run that does not throw returns null.
        return null;
    }
}
}
