using System;
using System.Diagnostics;

using com.ibm.team.scm.ui;

namespace com.ibm.team.msscci.common.clientenv
{
    /// <summary>
    /// Opens files for the MS-SCCI host, which offers no editor of its own: the file goes to the
    /// program the shell associates with it.
    /// </summary>
    public class MsscciFileOpenUtility : IFileOpenUtility
    {
        public void OpenFile(String path, bool special = false)
        {
            Process.Start(path);
        }
    }
}
