/*
 * Start page for the pending changes view: its buttons open a solution, Solution Explorer or the
 * team artifacts tool window, and files dropped on its grid are handed to the shared drag-and-drop
 * service.
 */
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.ui.dragdrop;
using com.ibm.team.process.common;
using com.ibm.team.process.ui;
using Microsoft.VisualStudio.Shell;

namespace com.ibm.team.filesystem.ui.uiutil
{
    /// <summary>
    /// Interaction logic for PendingChangesInitialPage.xaml
    /// </summary>
    public partial class PendingChangesInitialPage : UserControl
    {
        internal PendingChangesControl ParentControl { get; set; }

        public PendingChangesInitialPage()
        {
            InitializeComponent();
        }

        private void OnClick_OpenSolution(object sender, RoutedEventArgs e)
        {
            ScmUtil.OpenSolutionAndProjectDialog(null);
        }

        private void OnClick_OpenSolutionExplorer(object sender, RoutedEventArgs e)
        {
            ScmUtil.OpenSolutionExplorer();
        }

        private void OnClick_OpenTeamArtifact(object sender, RoutedEventArgs e)
        {
            // If the service is not registered or is of another type, the as-cast yields null and
            // the click does nothing.
            ITeamArtifactUIProvider provider = Package.GetGlobalService(typeof(STeamArtifactUIProvider)) as ITeamArtifactUIProvider;
            if (provider != null)
            {
                provider.ShowTeamArtifactsToolWindow();
            }
        }

        private void Grid_Drop(object sender, DragEventArgs e)
        {
            // Wraps the WPF drop arguments with the source view marked as Other, then raises the
            // shared RTC drop event with the grid as sender.
            RTCDragEventArgs data = new RTCDragEventArgs(e, DragObjectSourceView.Other);
            DragDropServiceUtil.DefaultInstance.RaiseOnRTCDropEvent(sender, data);    
        }
    }
}
