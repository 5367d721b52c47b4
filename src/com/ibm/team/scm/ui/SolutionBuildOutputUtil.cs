using System;
using System.Collections.Generic;
using com.ibm.team.foundation.core.data;
using EnvDTE;
using EnvDTE80;
using Microsoft.VisualStudio.Shell;

namespace com.ibm.team.scm.ui {

    /// <summary>
    /// Reads the build results of the solution from the Error List of Visual Studio.
    /// </summary>
    public static class SolutionBuildOutputUtil {

        /// <summary>
        /// The errors and warnings of the Error List by file path (ignoring case). Several entries
        /// of one file are collected in one MessageInfomation. Messages and entries without a file
        /// are left out; without a DTE the map is empty.
        /// </summary>
        public static IDictionary<string, MessageInfomation> GetErrorList() {
            IDictionary<string, MessageInfomation> result = new Dictionary<string, MessageInfomation>(StringComparer.OrdinalIgnoreCase);
            ErrorItems items = GetErrorItems();
            if (items == null) {
                return result;
            }
            // ErrorItems is 1-based.
            for (int i = 1; i <= items.Count; i++) {
                ErrorItem item = items.Item(i);
                MessageInfomation.MessageType type;
                if (item.ErrorLevel == vsBuildErrorLevel.vsBuildErrorLevelHigh) {
                    type = MessageInfomation.MessageType.ERROR;
                } else if (item.ErrorLevel == vsBuildErrorLevel.vsBuildErrorLevelMedium) {
                    type = MessageInfomation.MessageType.WARNING;
                } else {
                    continue;
                }
                if (String.IsNullOrEmpty(item.FileName)) {
                    continue;
                }
                MessageInfomation info;
                if (result.TryGetValue(item.FileName, out info)) {
                    info.AddMessage(item.Description, item.Line, item.Column, type);
                } else {
                    result[item.FileName] = new MessageInfomation(item.FileName, type, item.Description, item.Line, item.Column, item.Project);
                }
            }
            return result;
        }

        /// <summary>
        /// The paths of the files with build errors (not warnings), each once, at most maxFiles of
        /// them, in the order of the Error List.
        /// </summary>
        public static List<string> GetFilePathsWithErrors(int maxFiles) {
            List<string> paths = new List<string>();
            foreach (MessageInfomation info in GetErrorList().Values) {
                if (paths.Count >= maxFiles) {
                    break;
                }
                foreach (MessageInfomation.MesaageData message in info.Messages) {
                    if (message.MsgType == MessageInfomation.MessageType.ERROR) {
                        paths.Add(info.FilePath);
                        break;
                    }
                }
            }
            return paths;
        }

        private static ErrorItems GetErrorItems() {
            DTE2 dte = Package.GetGlobalService(typeof(DTE)) as DTE2;
            if (dte == null || dte.ToolWindows == null || dte.ToolWindows.ErrorList == null) {
                return null;
            }
            return dte.ToolWindows.ErrorList.ErrorItems;
        }
    }
}
