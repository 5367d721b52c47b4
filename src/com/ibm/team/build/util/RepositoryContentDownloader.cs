/*
 * Downloads one repository content item to a file the user picks. It asks for a file name if the
 * item has none, then a folder, then overwrite consent, and streams the content through
 * ContentDownloader under a cancelable progress dialog. Operation errors and stream write errors
 * are reported separately once the run finishes.
 */
using System.IO;
using System.Windows;
using com.ibm.team.build.client;
using com.ibm.team.build.data;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.build.resources;
using com.ibm.team.foundation.ui;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.build.util 
{
    sealed class RepositoryContentDownloader
    {
       readonly private DownloadItem _downloadItem;
       readonly private DependencyObject _parent;

       public RepositoryContentDownloader(DependencyObject parent, DownloadItem item )
       {
           _downloadItem = item;
           _parent = parent;
       }

       public void StartDownload()
       {
         string fileName = _downloadItem.Name;
         if (string.IsNullOrEmpty(fileName))
         {
           // An empty result here makes GetSaveFilePath return empty, which ends the download.
           fileName = SaveFileToDiskUtils.GetFileName(_parent);
         }

         string filePath = SaveFileToDiskUtils.GetSaveFilePath(fileName);
         if (string.IsNullOrEmpty(filePath))
         {
           // no save file path exists to save the file to, so just return
           return;
         }

         bool fileExists;
         try
         {
           // DoesFileExist handles only a missing file; other open failures land here and stop the
           // download.
           fileExists = SaveFileToDiskUtils.DoesFileExist(filePath);
         }

         catch (System.Exception e)
         {
           RTCTrace.Exception(e);
           // couldn't open the stream to check if the file exists.
           ExceptionHandler.Handle(BuildUIResources.DownloadFileTitle, BuildUIResources.OpenFileForSaveError, e);
           return;
         }
         
         if (fileExists)
         {
           if (!SaveFileToDiskUtils.CanOverwriteFile(filePath))
           {
             return;
           }
         }

       // Declared outside the lambdas so the work lambda can close the stream and the completion
       // lambda can read the stored write error.
       Stream outputStream = null;
       ContentDownloader downloader = null;
       ProgressMonitorDialog diag = new ProgressMonitorDialog(_parent, BuildUIResources.DownloadFileTitle);
       OperationRunner<object, object> runner =
       new OperationRunner<object, object>(diag) {IsBlocking = false,CanCancel = true};
       runner.Run(
         (obj, monitor) =>
         {
          try
          {
           // open output stream to file
           // parcel monitor into DownloadMonitor
           monitor = ProgressMonitorUtil.BeginWork(monitor, BuildUIResources.DownloadContentProgress, 100);
           var teamRepository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(_downloadItem.RepositoryURL);
           // 80 of the 100 units go to the download, so ContentDownloader's per-chunk amounts fill
           // that share.
           var downloadMonitor = new SubProgressMonitor(monitor, 80);
           // FileMode.Create replaces an existing file, which is why overwrite consent is asked
           // first.
           outputStream = new FileStream(filePath, FileMode.Create);
           downloader = new ContentDownloader(_downloadItem.ContentLength, outputStream, downloadMonitor);

           BuildClient.DefaultInstance.GetContent(teamRepository, _downloadItem.ContentId, downloadMonitor, downloader);
           return null; // none specified.
          }
          finally
          {
           // Closed in finally so the file handle is released when the download fails too.
           if (outputStream != null)
             outputStream.Close();
           monitor.Done();
          }
         },
         null,
         (obj1, obj2, isCancelled, exp1) =>
         {
          // handle operation exceptions first
          if (exp1 != null)
          {
            ExceptionHandler.HandleException(BuildUIResources.DownloadFileTitle, BuildUIResources.DownloadFileError, exp1);
          }
          // handle exceptions stored in downloader last
          if (downloader != null && downloader.StreamException != null)
          {
            ExceptionHandler.HandleException(BuildUIResources.DownloadFileTitle, BuildUIResources.SaveFileError, downloader.StreamException);
          }
         });      
       }
    }
}
