/*
 * Lets tests start annotation of one file through the shared AnnotationUtils instance, passing
 * null for the first and last arguments.
 */
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.scm.ui;
using com.ibm.team.scm.ui.util;

namespace com.ibm.team.scm.ui.testhelper
{
    public class AnnotationTestHelper
    {
        public static void InvokeAnnotate(FileItemWrapper wrapper, string filePath, bool isRemoteFile)
        {
            AnnotationUtils.Instance.BeginAnnotate(null, wrapper, filePath, isRemoteFile, null);
        }
   }
}
