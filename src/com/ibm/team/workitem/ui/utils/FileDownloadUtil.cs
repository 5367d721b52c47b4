/*
 * Downloads either a work item attachment or a file at a service URL from a logged-in repository,
 * then lets the user save the bytes to disk. Each path has three steps: a public entry method
 * checks its inputs and starts a non-blocking OperationRunner behind a ProgressMonitorDialog; an
 * operation method fetches the bytes through the attachment REST service returned by
 * GetContentService; and a completion callback shows the save dialog and writes the file. The two
 * inputs travel as an object[] of {repository, attachment or URL}, and both the operation and the
 * callback read them back by position. Only the attachment path suggests a file name and offers to
 * open the saved file.
 */
using System;
using System.Windows;
using System.IO;
using System.Drawing;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using c = com.ibm.team.repository.client;
using com.ibm.team.repository.common.transport;
using diag = com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.workitem.client;
using com.ibm.team.workitem.common;
using System.Diagnostics;
using com.ibm.team.workitem.common.expression;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.workitem.ui.resources;
using com.ibm.team.process.common;
using com.ibm.team.foundation.ui.dialogs;
using System.Windows.Controls;
using com.ibm.team.repository.service;
using System.ServiceModel;
using Microsoft.Win32;
using System.Windows.Documents;
using com.ibm.team.foundation.core;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.io;
using com.ibm.team.process.client;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.workitem.common.rest.internalrest;
using com.ibm.team.workitem.rest.dto;
using com.ibm.team.workitem.rest;
using com.ibm.team.workitem.common.rest;
using com.ibm.team.repository.service.rest;
using com.ibm.team.repository.service.rest.internalimpl;

namespace com.ibm.team.workitem.ui.utils {
    public class FileDownloadUtil {

        /// <summary>
        /// Returns silently, with no dialog or trace, when the repository or the attachment is
        /// null.
        /// </summary>
        internal static void DownloadFileUsingAttachmentDto(System.Windows.DependencyObject dependencyObject, ITeamRepository repository, AttachmentDTO attachmentDto) {
            if (repository == null || attachmentDto == null)
            {
                return;
            }
            IProgressViewer viewer = new ProgressMonitorDialog(dependencyObject, WorkItemUILibraryResources.FileDownload);
            OperationRunner<object[], byte[]> operationRunner = new OperationRunner<object[], byte[]>(viewer) { IsBlocking = false };
            // The array order (repository, then DTO) must match the indexes read in
            // DownloadArtifactOperation and DownloadArtifactOperationComplete.
            operationRunner.Run(DownloadArtifactOperation, new object[] { repository, attachmentDto }, DownloadArtifactOperationComplete);
        }

        /// <summary>
        /// Returns the attachment bytes, or null when an argument is missing or the repository is
        /// not LOGGED_IN. The finally block calls Done on every exit, including early returns and
        /// exceptions.
        /// </summary>
        private static byte[] DownloadArtifactOperation(Object[] arguments, IProgressMonitor monitor)
        {
            diag.RTCTrace.Msg(TraceLevel.Verbose, "FileDownloadUtil: Entering DownloadArtifactOperation");
            try
            {
                // The 10 units are spent as 3 after the service lookup, 5 handed to the
                // SubProgressMonitor for the download, and 2 at the end: 3 + 5 + 2 = 10.
                monitor = ProgressMonitorUtil.BeginWork(monitor, WorkItemUILibraryResources.FileDownload, 10);
                ITeamRepository repository = arguments[0] as ITeamRepository;
                AttachmentDTO workItemAttachment = arguments[1] as AttachmentDTO;

                if (repository == null || workItemAttachment == null)
                {
                    diag.RTCTrace.Msg(TraceLevel.Verbose, "FileDownloadUtil: Exiting DownloadArtifactOperation with NULL Value");
                    return null;
                }
                // Any state other than LOGGED_IN skips the download and falls through to the null
                // return after the finally block.
                if (repository.State == TeamRepositoryState.LOGGED_IN)
                {
                    IAttachmentRestService contentService = GetContentService(repository);
                    monitor.Worked(3);
                    // The file is requested by the attachment's ItemId. The DTO's Name and
                    // ContentType are used only later, by the save dialog.
                    byte[] attachmentByteArray = contentService.getFile(new Attachmentparams() { itemId = workItemAttachment.ItemId }, new SubProgressMonitor(monitor, 5));
                    // Cancellation is checked only after getFile returns, before the last 2 units
                    // are reported.
                    ProgressMonitorUtil.CheckCancel(monitor);
                    monitor.Worked(2);
                    diag.RTCTrace.Msg(TraceLevel.Verbose, "FileDownloadUtil: Exiting DownloadArtifactOperation successfully");
                    return attachmentByteArray;
                }
            }
            finally
            {
                monitor.Done();
            }
            diag.RTCTrace.Msg(TraceLevel.Verbose, "FileDownloadUtil: Exiting DownloadArtifactOperation with NULL Value");
            return null;
        }

        /// <summary>
        /// Resolves the attachment REST service through the default proxy's ServiceInterfaceManager
        /// for this repository. A null repository, or any exception during the lookup, yields null;
        /// the exception is traced rather than rethrown.
        /// </summary>
        internal static IAttachmentRestService GetContentService(ITeamRepository repo)
        {

            if (null == repo) return null;
            try
            {
                ServiceInterfaceManager manager = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repo);
                IAttachmentRestService rs = manager.GetAttachmentRestServiceInterface<IAttachmentRestService>();
                return rs;
            }
            catch (Exception e)
            {
                diag.RTCTrace.Msg(TraceLevel.Error, "Failed to get IAttachmentUploadService: " + e);
            }

            return null;
        }

        /// <summary>
        /// Runs when the operation finishes. A cancelled run does nothing. An exception is only
        /// traced, and control continues, so a failed download ends at the null-bytes check below.
        /// </summary>
        private static void DownloadArtifactOperationComplete(Object[] arguments, byte[] attachmentByteArray, bool iscanceled, Exception exception)
        {
            if (iscanceled)
            {
                return;
            }
            if (exception != null)
            {
                diag.RTCTrace.Msg(TraceLevel.Error, "Error downloading file " + exception.Message);
            }
            try
            {
                if (attachmentByteArray == null)
                {
                    diag.RTCTrace.Msg(TraceLevel.Info, "attachmentByteArray is null during attachment download");
                    return;
                }
                ITeamRepository repository = arguments[0] as ITeamRepository;
                AttachmentDTO workItemAttachment = arguments[1] as AttachmentDTO;
                if (repository == null || workItemAttachment == null)
                {
                    return;
                }

                // The dialog opens with the attachment's own name as the suggested file name.
                SaveFileDialog saveFileDialog = new SaveFileDialog();
                saveFileDialog.FileName = workItemAttachment.Name;
                // For a ContentType of "image/png", the filter becomes "image/png| *.*": one entry
                // labelled with the content type, matching any file.
                if (!System.String.IsNullOrEmpty(workItemAttachment.ContentType)) saveFileDialog.Filter = workItemAttachment.ContentType + "| *.*";
                if (saveFileDialog.ShowDialog() == true)
                {
                    // CheckPathExists reads the dialog's setting, which is left at its default
                    // here; it is not a test of the chosen path.
                    if (saveFileDialog.FileName != System.String.Empty &&
                        saveFileDialog.CheckPathExists == true)
                    {
                        File.WriteAllBytes(saveFileDialog.FileName, attachmentByteArray);
                        //Open saved file
                        BasicMessageDialog dlg = null;
                        // If either the directory or the file name cannot be split out of the
                        // chosen path, message 1 shows the full path. Otherwise message 2 shows
                        // the name and the folder separately. Both messages ask a Yes/No question
                        // with Yes as the default.
                        if (String.IsNullOrEmpty(ResilientPath.GetDirectoryName(saveFileDialog.FileName)) || String.IsNullOrEmpty(ResilientPath.GetFileName(saveFileDialog.FileName)))
                        {
                            string message = String.Format(WorkItemUILibraryResources.FileDownloadMessage1, saveFileDialog.FileName);
                            dlg = new BasicMessageDialog(null, WorkItemUILibraryResources.FileDownload, message, SystemIcons.Question, BasicMessageDialog.Yes_No, MessageBoxResult.Yes);
                        }
                        else
                        {
                            string message = String.Format(WorkItemUILibraryResources.FileDownloadMessage2, ResilientPath.GetFileName(saveFileDialog.FileName), ResilientPath.GetDirectoryName(saveFileDialog.FileName));
                            dlg = new BasicMessageDialog(null, WorkItemUILibraryResources.FileDownload, message, SystemIcons.Question, BasicMessageDialog.Yes_No, MessageBoxResult.Yes);
                        }
                        WPFUtil.ShowModalDialog(dlg);
                        if (dlg.Result == MessageBoxResult.Yes)
                        {
                            // Process.Start on a file path opens it with the program the shell
                            // associates with its extension.
                            Process.Start(saveFileDialog.FileName);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                diag.RTCTrace.Msg(TraceLevel.Error, "Error saving file " + e.Message);
            }
        }

        /// <summary>
        /// Same flow as DownloadFileUsingAttachmentDto, but here the array carries the service URL
        /// string instead of a DTO.
        /// </summary>
        internal static void DownloadFileUsigServiceUrl(System.Windows.DependencyObject dependencyObject, ITeamRepository repository, string serviceUrl)
        {
            if (repository == null || String.IsNullOrEmpty(serviceUrl))
            {
                return;
            }
            IProgressViewer viewer = new ProgressMonitorDialog(dependencyObject, WorkItemUILibraryResources.FileDownload);
            OperationRunner<object[], byte[]> operationRunner = new OperationRunner<object[], byte[]>(viewer) { IsBlocking = false };
            operationRunner.Run(DownloadUrlOperation, new object[] { repository, serviceUrl }, DownloadUrlOperationComplete);
        }

        /// <summary>
        /// Same null returns, 3 + 5 + 2 progress split and Done-in-finally as
        /// DownloadArtifactOperation, but here getFile is called with the URL string instead of an
        /// ItemId.
        /// </summary>
        private static byte[] DownloadUrlOperation(Object[] arguments, IProgressMonitor monitor)
        {
            diag.RTCTrace.Msg(TraceLevel.Verbose, "FileDownloadUtil: Entering DownloadUrlOperation");
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, WorkItemUILibraryResources.FileDownload, 10);
                ITeamRepository repository = arguments[0] as ITeamRepository;
                string url = arguments[1] as string;

                if (repository == null || String.IsNullOrEmpty(url))
                {
                    diag.RTCTrace.Msg(TraceLevel.Verbose, "FileDownloadUtil: Exiting DownloadUrlOperation with NULL Value");
                    return null;
                }
                if (repository.State == TeamRepositoryState.LOGGED_IN)
                {
                    IAttachmentRestService contentService = GetContentService(repository);
                    monitor.Worked(3);
                    byte[] attachmentByteArray = contentService.getFile(url,new SubProgressMonitor(monitor, 5));
                    ProgressMonitorUtil.CheckCancel(monitor);
                    monitor.Worked(2);
                    diag.RTCTrace.Msg(TraceLevel.Verbose, "FileDownloadUtil: Exiting DownloadUrlOperation successfully");
                    return attachmentByteArray;
                }
            }
            finally
            {
                monitor.Done();
            }
            diag.RTCTrace.Msg(TraceLevel.Verbose, "FileDownloadUtil: Exiting DownloadUrlOperation with NULL Value");
            return null;
        }

        /// <summary>
        /// Unlike the attachment callback, this one also stops on an empty byte array. The save
        /// dialog has no suggested name or filter, and it does not offer to open the file.
        /// </summary>
        private static void DownloadUrlOperationComplete(Object[] arguments, byte[] attachmentByteArray, bool iscanceled, Exception exception)
        {
            if (iscanceled)
            {
                return;
            }
            if (exception != null)
            {
                diag.RTCTrace.Msg(TraceLevel.Error, "Error downloading file " + exception.Message);
            }
            try
            {
                if (attachmentByteArray == null || attachmentByteArray.Length <= 0)
                {
                    return;
                }
                ITeamRepository repository = arguments[0] as ITeamRepository;
                if (repository == null)
                {
                    return;
                }

                SaveFileDialog saveFileDialog = new SaveFileDialog();
                if (saveFileDialog.ShowDialog() == true)
                {
                    if (saveFileDialog.FileName != System.String.Empty &&
                        saveFileDialog.CheckPathExists == true)
                    {
                        File.WriteAllBytes(saveFileDialog.FileName, attachmentByteArray);
                    }
                    // Shows the chosen path in an info message instead of asking whether to open
                    // the file.
                    MessageDialog.Info(WorkItemUILibraryResources.FileDownload, String.Format(WorkItemUILibraryResources.FileDownloadMessage1, saveFileDialog.FileName));
                }
            }
            catch (Exception e)
            {
                diag.RTCTrace.Msg(TraceLevel.Error, "Error saving file " + e.Message);
            }
        }

    }
}
