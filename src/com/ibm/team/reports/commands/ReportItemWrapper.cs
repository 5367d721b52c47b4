/*
 * Pairs a report or report folder wrapper with the tree item that shows it, plus a pending new
 * name, so a background rename or delete can update both the model and the tree once the server
 * call finishes.
 */
using com.ibm.team.foundation.ui;
using com.ibm.team.reports.client.wrappers;

namespace com.ibm.team.reports.commands
{
    internal class ReportItemWrapper
    {
        public ReportWrapper Wrapper { get; private set; }
        public TreeItem TreeItem { get; private set; }
        public string NewName { get; set; }
        public ReportItemWrapper(ReportWrapper wrapper, TreeItem item)
        {
            Wrapper = wrapper;
            TreeItem = item;
        }
    }

    internal class ReportFolderItemWrapper
    {
        public ReportsFolderWrapper Wrapper { get; private set; }
        public TreeItem TreeItem { get; private set; }
        public string NewName { get; set; }
        public ReportFolderItemWrapper(ReportsFolderWrapper wrapper, TreeItem item)
        {
            Wrapper = wrapper;
            TreeItem = item;
        }
    }
}
