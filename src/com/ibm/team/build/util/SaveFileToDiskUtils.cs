/*
 * Dialog helpers for saving to disk: ask for a file name, ask for a folder, build the target path,
 * check whether it exists and ask before overwriting. Each returns an empty string or false when
 * the user backs out, which callers treat as a signal to stop.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Forms;
using com.ibm.team.build.resources;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.RTC.NET.diagnostic;
using MessageBox = com.ibm.team.foundation.ui.MessageDialog;

namespace com.ibm.team.build.util 
{
    // handles the common task of saving a stream into a file
    sealed class SaveFileToDiskUtils
    {
        #region Helper Methods
       
        public static string GetFileName(DependencyObject parent)
        {
            var fileName = string.Empty;
            var inputDialog = new InputDialog(parent, BuildUIResources.FileName, BuildUIResources.FileNameForSave, string.Empty);
            bool? result = WPFUtil.ShowModalDialog(inputDialog);
            // Cancelling or closing the dialog leaves the name empty.
            if (result.HasValue && result.Equals(true))
            {
                fileName = inputDialog.Result;
            }
            return fileName;   
        }

        public static string GetFolderToSave(string fileName)
        {
          // The browser opens at the user's Personal folder.
          FolderBrowserDialog fbd = new FolderBrowserDialog {
            Description = string.Format(BuildUIResources.SelectFoldertoSave,fileName),
            SelectedPath =
            Environment.GetFolderPath(
            Environment.SpecialFolder.Personal)};
          var rc = fbd.ShowDialog();
          if(rc.Equals(DialogResult.OK))
          {
            return ResilientPath.GetResilientPath(fbd.SelectedPath);
          } 
          return string.Empty;
        }
         
        public static string GetSaveFilePath(string fileName)
        {
          // An empty name ends here without showing the folder dialog.
          if (string.IsNullOrEmpty(fileName))
          {
            return string.Empty;
          }

          var saveDirectory = GetFolderToSave(fileName);
          if (string.IsNullOrEmpty(saveDirectory))
          {
            // user didn't select a save directory, so just return
            return string.Empty;
          }

          // Only what ResilientPath.GetFileName returns is used; an empty result, '.' or '..'
          // would not name a file in the folder, so no path is returned.
          var safeName = ResilientPath.GetFileName(fileName);
          if (string.IsNullOrEmpty(safeName) || safeName == "." || safeName == "..")
          {
            return string.Empty;
          }

          return ResilientPath.Combine(saveDirectory, safeName);
        }

        public static bool DoesFileExist(string filePath)
        {
          FileStream stream = null;
          try
          {
            // FileMode.Open fails for a missing file; only FileNotFoundException is caught, so
            // other errors propagate to the caller.
            stream = File.Open(filePath, FileMode.Open);
            if (stream != null)
            {
              // the stream will only be non-null if the file exists
              return true;
            }
          }
          catch (FileNotFoundException e)
          {
            RTCTrace.Exception(e);
            return false;
          }
          finally
          {
            if (stream != null)
            {
              stream.Close();
            }
          }
          return false;
        }
        public static bool CanOverwriteFile(string filePath)
        {
          // Only a Cancel result, which is also the default, blocks the overwrite; any other
          // result allows it.
          MessageBoxResult result = 
            MessageBox.Warn(
            BuildUIResources.FileSaveWarningTitle,
            BuildUIResources.FileSaveWarning,
            MessageBoxResult.Cancel);
          // the default is not to overwrite the file
           if (result.Equals(MessageBoxResult.Cancel))
          {
            return false;
          }
            else
            {
                return true;
            }
           
        }
        #endregion
    }
  }
