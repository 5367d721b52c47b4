/*
 * A WPF control that shows a repository's operation history in an embedded browser and keeps its
 * owning history view in step. LoadResults either refreshes the browser for an input equal to the
 * stored one, or stores a new OperationHistoryInput, attaches the navigation handler, gets a
 * scripting mediator and points the browser at the input's URL. It then updates the view's active
 * page, timestamp, label and back list. The navigation handler reads the stored input, lets
 * history-page URLs load and opens every other URL outside the browser.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;

using com.ibm.team.process.ui.utils;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.ui.historyview.view.inputs;
using com.ibm.team.scm.ui.usercontrols;

namespace com.ibm.team.scm.ui.historyview.view
{
    /// <summary>
    /// Interaction logic for HistoryViewOperationsPage.xaml
    /// </summary>
    public partial class HistoryViewOperationsPage : System.Windows.Controls.UserControl
    {
        public const String GRAPHICAL_BASELINE_PREFIX = "graph";

        public const String OPERATION_HISTORY_URL_PART = "scm/ShowWorkspaceHistory";


        private readonly HistoryView historyView;

        public const string DEBUGNFIREBUG = "?debug=true&firebug=true";

        /// <summary>
        /// Set by LoadResults and read by webBrowser_Navigating, so the handler is attached only
        /// after this holds a non-null input.
        /// </summary>
        OperationHistoryInput input = null;

        public HistoryViewOperationsPage(HistoryView historyView)
        {
            this.historyView = historyView;

            InitializeComponent();
        }


        /// <summary>
        /// 1. In case the input is the same, just refresh the browser
        /// </summary>
        /// <param name="historyInput">Input to be shown</param>
        /// <param name="showEmbeddedProgress">Indicator specifying weather to show embedded progress bar for embedded browser</param>
        public void LoadResults(IHistoryInput historyInput, Boolean showEmbeddedProgress)
        {
            // Cleared first and set again only at the end, so an early return leaves the view with
            // no refresh time.
            this.historyView.ClearRefreshTimeStamp();
            #region "Input didn't change"
            // An equal input is refreshed in place, keeping the existing handler and mediator,
            // then falls through to the view updates below.
            if (this.input != null && this.input.Equals(historyInput))
            {
                this.OperationHistory.RefreshBrowser();
            }
            #endregion

            #region "Input changed"
            else
            {
                this.input = historyInput as OperationHistoryInput;
                // The navigation handler is detached first. Inputs of any other type leave
                // this.input null, the handler detached and the page otherwise untouched, so a
                // later call cannot be treated as the same input.
                this.OperationHistory.Navigating -= webBrowser_Navigating;
                if (this.input == null)
                    return;

                this.OperationHistory.RepositoryURL = this.input.RepositoryURL;
                this.OperationHistory.Navigating += webBrowser_Navigating;
                EmbeddedScriptingMediator scriptingMediator = null;
                IScriptingMediatorProvider scriptingMediatorProvider = ScmClientUIEnvironment.ScriptingMediatorProvider;
                if (scriptingMediatorProvider != null)
                {
                    scriptingMediator = scriptingMediatorProvider.getScriptingMediator(this.input,
                        this.OperationHistory.WebBrowser,
                        System.Windows.Threading.Dispatcher.CurrentDispatcher);
                }

                // Without a mediator the method stops here, but the new input and the handler are
                // already in place, and the browser URL and view are not updated.
                if (scriptingMediator == null) return;

                this.OperationHistory.SetScriptingMediator(scriptingMediator);
                this.OperationHistory.SetWebUrl(this.input.getURL());
            }
            #endregion

            this.historyView.SetActiveViewPage("com.ibm.team.scm.ui.historyview.operations");
            this.historyView.UpdateRefreshTimeStamp(DateTime.Now.ToLocalTime());
            this.historyView.SetLabelContent(this.input.Description);
            this.historyView.UpdateToolbarBackList();
        }


        private void webBrowser_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            String url = e.Url.AbsoluteUri;
            // The input is told of every navigation, including ones cancelled below.
            input.LocationChanged(url);

            String repositoryURL = input.RepositoryURL;

            // The URL is joined with no separator, so a RepositoryURL of "R/" gives
            // "R/scm/ShowWorkspaceHistory".
            String ShowActivityURL = repositoryURL + OPERATION_HISTORY_URL_PART;

            // This is a prefix match, so history URLs with extra paths or query strings still load
            // in the embedded browser.
            if (url.StartsWith(ShowActivityURL))
                return;

            //Open external url's in default browser
            RTCTrace.Msg(TraceLevel.Info, "Operation History navigation requested to : " + url);
            OpenArtifactUtil.OpenArtifact(sender as DependencyObject, url);
            // Cancelling keeps the embedded browser on the history page after the URL is handed
            // off.
            e.Cancel = true;
        }
    }
}
