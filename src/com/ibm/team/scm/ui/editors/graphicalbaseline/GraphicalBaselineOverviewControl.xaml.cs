/*
 * Hosts the embedded browser that shows the history graph. SetInput stores the input, points the
 * browser at the repository, attaches navigation handlers, installs a scripting mediator and loads
 * the URL that the controller forms. Navigation within the graph page is left to the browser. Any
 * other link is cancelled and opened as an artifact, provided the repository is logged in. Each
 * completed navigation goes to the controller so that changed graph settings can be saved.
 */
using com.ibm.team.foundation.ui;
using com.ibm.team.process.ui.utils;
using com.ibm.team.repository.common;
using com.ibm.team.scm.ui.embeddedwebui;
using com.ibm.team.scm.ui.graphicalbaseline;
using com.ibm.team.RTC.NET.diagnostic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System;
using com.ibm.team.foundation.ui.util;
using System.Diagnostics.CodeAnalysis;
using com.ibm.team.scm.ui.usercontrols;
using System.Windows.Threading;

namespace com.ibm.team.scm.ui.editors.graphicalbaseline
{
    /// <summary>
    /// Interaction logic for GraphicalBaselineOverviewControl.xaml
    /// </summary>
    public partial class GraphicalBaselineOverviewControl : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Set by SetInput; the navigation handlers read its repository, so they rely on SetInput
        /// having run first.
        /// </summary>
        public GraphicalBaselineInput Input { get; private set; }
        private System.Windows.Forms.WebBrowser WebBrowser { get { return GraphicalBaseline.WebBrowser; } }
        private GraphicalBaselineEditViewController controller;

        public GraphicalBaselineOverviewControl(GraphicalBaselineEditViewController controller)
        {
            this.controller = controller;
            InitializeComponent();
        }

        public void SetInput(GraphicalBaselineInput newInput)
        {
            this.Input = newInput;
            this.GraphicalBaseline.RepositoryURL = Input.Repository.ConnectionInfo.RepositoryURI;
            // Removing each handler before adding it keeps exactly one subscription when SetInput
            // runs again, as it does on RefreshContext. Without this, each event would fire the
            // handler twice.
            GraphicalBaseline.Navigating -= webBrowser_Navigating;
            GraphicalBaseline.Navigating += webBrowser_Navigating;
            GraphicalBaseline.Navigated -= webBrowser_Navigated;
            GraphicalBaseline.Navigated += webBrowser_Navigated;
            GraphicalBaseline.SetScriptingMediator(new ScriptingMediatorObject(Input, WebBrowser, Dispatcher.CurrentDispatcher));
            string url = controller.FormURL(newInput, false);
            RTCTrace.Msg(TraceLevel.Info, "History Graph navigating to : " + url);
            GraphicalBaseline.SetWebUrl(url);
        }

        #region URL navigating listeners
        private void webBrowser_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            string url = e.Url.AbsoluteUri;
            string repoUri = Input.Repository.ConnectionInfo.RepositoryURI;
            string streamUrl = repoUri + "ShowGraphicalBaselines";

            // The prefix match also covers graph URLs that differ only in their fragment, so
            // changes to graph settings stay inside the browser.
            if (url.StartsWith(streamUrl))
            {
                return;
            }
            RTCTrace.Msg(TraceLevel.Info, "History Graph navigation requested to : " + url);
            // The helper shows an error and returns true when the repository is null or not logged
            // in. The artifact is opened only when it returns false.
            if (!DisplayMessageIfNotLoggedIn())
            {
                OpenArtifactUtil.OpenArtifact(sender as System.Windows.DependencyObject, url);
            }
            // The browser navigation is cancelled in both cases, so the graph view never leaves
            // its page.
            e.Cancel = true;
        }

        private void webBrowser_Navigated(object sender, WebBrowserNavigatedEventArgs e)
        {
            // Every completed URL is passed on; the controller decides whether it changed anything
            // worth saving.
            this.controller.UpdateHistoryGraph(e.Url.ToString());
        }
        #endregion

        private bool DisplayMessageIfNotLoggedIn()
        {
            return EditorUtil.DisplayMessageIfNotLoggedIn(null, Input.Repository);
        }
    }
}
