/*
 * Provides one shared factory that builds workspace edit-view controllers. DefaultInstance creates
 * the instance lazily on first access and returns that same object afterwards. CreateController
 * passes its arguments unchanged to a new WorkspaceEditViewController on every call.
 */
using System.Windows;
using com.ibm.team.foundation.ui.editors;

namespace com.ibm.team.scm.ui.editors.workspace
{
    class WorkspaceEditViewControllerFactory : IRtcEditViewControllerFactory
    {

        private static WorkspaceEditViewControllerFactory instance = null;
        private static readonly object lockClass = new object();

        public static WorkspaceEditViewControllerFactory DefaultInstance
        {

            get
            {
                // The lock is taken on every read, not only the first, so the null check and the
                // assignment happen as one step. Without it, two threads that arrive together
                // could each create an instance.
                lock (lockClass)
                {
                    if (instance == null)
                    {
                        instance = new WorkspaceEditViewControllerFactory();
                    }
                    return instance;
                }
            }
        }
        #region IRtcEditViewControllerFactory Members

        public RtcEditViewController CreateController(DependencyObject parent, string uniqueFileName, uint documentId, bool newArtifact)
        {
            WorkspaceEditViewController controller = new WorkspaceEditViewController(parent, uniqueFileName, documentId, newArtifact);
            return controller;
        }

        #endregion
    }
}
