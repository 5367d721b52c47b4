using System;
using System.Windows;
using com.ibm.team.repository.common;

namespace com.ibm.team.workitem.ui
{
    /// <summary>
    /// Opens web pages of the work item component (in the host's web browser).
    /// </summary>
    public interface IWorkItemWebUIProvider
    {
        void OpenWebURL(Uri uri);

        /// <summary>
        /// Opens a link clicked in a work item view.
        /// </summary>
        void HandleOpeningUriLink(DependencyObject dependencyObject, ITeamRepository repository, Uri navUri);
    }
}
