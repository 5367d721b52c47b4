/*
 * Gives other components access to the team artifacts tool window through the package it was
 * created with. Every method asks the package for the TeamArtifactToolWindow with id 0 and create
 * set to true, so the first call builds that single instance and later calls get the same one
 * back. ShowTeamArtifactsToolWindow also brings the window's frame onscreen. The two getters
 * return that same object, typed either as a ToolWindowPane or as the IVsUIHierarchy it
 * implements.
 */
using com.ibm.team.process.ui.teamadvisor;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;

namespace com.ibm.team.process.ui.teamartifacts.internalimpl
{
        /// <summary>
        /// Defines interfaces for services and extensions to use.
        /// </summary>
        public class TeamArtifactUIProvider : com.ibm.team.process.ui.ITeamArtifactUIProvider, com.ibm.team.process.ui.STeamArtifactUIProvider, com.ibm.team.foundation.core.IToolWindowProvider, com.ibm.team.foundation.core.SToolWindowProvider, com.ibm.team.foundation.ui.editors.IUIHierarchyProvider, com.ibm.team.foundation.ui.editors.SUIHierarchyProvider
        {
                private readonly TeamArtifactPackage serviceProvider;

                /// <summary>
                /// FormPackage point, used for opening tool window and editor
                /// </summary>
                /// <param name="serviceProvider"></param>
                public TeamArtifactUIProvider(TeamArtifactPackage serviceProvider)
                {
                        this.serviceProvider = serviceProvider;
                }

                /// <summary>
                /// Open the team artifact window
                /// </summary>
                public void ShowTeamArtifactsToolWindow()
                {
                        TeamArtifactToolWindow tw = (TeamArtifactToolWindow)serviceProvider.FindToolWindow(typeof(TeamArtifactToolWindow), 0, true);
                        if (tw != null)
                        {
                                ToolWindowPane window = serviceProvider.FindToolWindow( typeof(TeamArtifactToolWindow), 0, true ) ;
                                // A pane without a frame cannot be shown, so this throws a
                                // COMException rather than returning quietly.
                                if (window == null || window.Frame == null)
                                {
                                        throw new System.Runtime.InteropServices.COMException("CanNotCreateWindow");
                                }

                                IVsWindowFrame windowFrame = (IVsWindowFrame)window.Frame;
                                // Show returns an HRESULT, and ThrowOnFailure turns any failure
                                // code into an exception for the caller.
                                ErrorHandler.ThrowOnFailure(windowFrame.Show());
                        }
                }

                /// <summary>
                /// Gets the tool window
                /// </summary>
                /// <returns>The TeamArtifactToolWindow as a ToolWindowPane</returns>
                public ToolWindowPane GetToolWindow()
                {
                        TeamArtifactToolWindow tw = (TeamArtifactToolWindow) serviceProvider.FindToolWindow(typeof(TeamArtifactToolWindow), 0, true);
                        return tw;
                }

                /// <summary>
                /// Gets the tool window
                /// </summary>
                /// <returns>The IVsUIHierarchy</returns>
                public IVsUIHierarchy GetUIHierarchy()
                {
                        TeamArtifactToolWindow tw = (TeamArtifactToolWindow)serviceProvider.FindToolWindow(typeof(TeamArtifactToolWindow), 0, true);
                        // The tool window itself serves as the hierarchy, so this returns the same
                        // instance as GetToolWindow.
                        return tw;
                }
        }
}
