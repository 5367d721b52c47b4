/*
 * Answers a proxy authentication challenge by showing ProxyAuthenticationDialog on the UI thread
 * of a dispatcher. The dispatcher is taken from a parent element or given directly.
 * ChallengeNetworkUser blocks the calling thread until the dialog closes and returns its result.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

using com.ibm.team.repository.common;
using com.ibm.team.repository.client;

using com.ibm.team.foundation.core.tracing;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.process.ui.authentication
{
    /// <summary>
    /// Challenge UI for handling Proxy authentication.
    /// </summary>
    class ProxyAuthenticationHandler : IProxyAuthenticationHandler
    {
        private readonly DependencyObject parent;
        private readonly Dispatcher dispatcher;

        public ProxyAuthenticationHandler(DependencyObject parent)
        {
            // With a null parent both fields stay null, so every challenge returns false without
            // showing a dialog.
            if (parent != null)
            {
                this.parent = parent;
                dispatcher = parent.Dispatcher;
            }
        }

        /// <summary>
        /// This constructor leaves parent null, and that null is passed to the dialog.
        /// </summary>
        public ProxyAuthenticationHandler(Dispatcher dispatcher)
        {
            this.dispatcher = dispatcher;
        }

        public bool ChallengeNetworkUser(ITeamRepository repository)
        {
            bool retVal = false;
            if (dispatcher != null)
            {
                // Invoke runs the delegate synchronously on the dispatcher thread, so retVal is
                // already set when it is returned.
                dispatcher.Invoke(DispatcherPriority.Normal, new System.Threading.ThreadStart(
                                 delegate
                                 {
                                     retVal = _ChallengeUser(repository);
                                 }));
                return retVal;
            }
            return retVal;
        }

        private bool _ChallengeUser(ITeamRepository repository)
        {
            ProxyAuthenticationDialog dialog = new ProxyAuthenticationDialog(this.parent, repository);
            bool success = dialog.ShowModalDialog().Value;
            return success;
        }

    }
}
