/*
 * Drives the history graph editor. SetEditorData keys the editor on the input's component and
 * passes the input to one HistoryGraphManager, which is created on the first input and reused
 * afterwards with new data. LayoutEditor builds a GraphicalBaselineOverviewControl, and
 * DisplayInitialEditData hands that control the input. The control calls back into FormURL to get
 * the page to load and into UpdateHistoryGraph after each navigation. When the manager accepts a
 * changed URL, Save runs, and RunSaveOperation persists the graph settings and clears the dirty
 * flag.
 */
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.editors;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.ui.graphicalbaseline;
using com.ibm.team.scm.ui.resources;
using System.Diagnostics;
using System.Windows;

namespace com.ibm.team.scm.ui.editors.graphicalbaseline
{
    /// <summary>
    /// Controller for the graphical baseline (history graph) editor.
    /// </summary>
    public class GraphicalBaselineEditViewController : RtcEditViewController
    {
        private GraphicalBaselineOverviewControl graphicalBaselineControl;
        /// <summary>
        /// Last input given to SetEditorData; it becomes null when the object passed is not a
        /// GraphicalBaselineInput.
        /// </summary>
        private GraphicalBaselineInput data;
        /// <summary>
        /// Kept across RefreshContext calls so the graph settings it has already read or parsed are
        /// not lost when the input is replaced.
        /// </summary>
        private HistoryGraphManager graphManager;
        private string artifactId;

        /// <summary>
        /// True when the input carries its own URL; that URL is then parsed into the graph settings
        /// straight away.
        /// </summary>
        public bool OpenUrlMode { get; private set; }

        public GraphicalBaselineEditViewController(DependencyObject parent, string uniqueFileName, uint uniqueDocumentId)
            : base(parent, uniqueFileName, uniqueDocumentId, false)
        {
        }

        public override void SetEditorData(object editorData)
        {
            RTCTrace.Msg(TraceLevel.Verbose, "GraphicalBaselineEditViewController: Entering SetEditorData");
            this.data = editorData as GraphicalBaselineInput;
            if (data != null)
            {
                // For a component id "c1" the edited artifact id is "graphc1".
                EditedArtifactId = "graph" + data.ComponentId;
                if (graphManager == null)
                {
                    graphManager = new HistoryGraphManager(data);
                }
                else
                {
                    graphManager.UpdateData(data);
                }
                OpenUrlMode = !string.IsNullOrEmpty(data.Url);
                if (OpenUrlMode)
                {
                    // forceUpdate is needed here because the URL equals data.Url, and the manager
                    // would otherwise skip it as unchanged.
                    graphManager.UpdateHistoryGraph(data.Url, true);
                }
            }
            RTCTrace.Msg(TraceLevel.Verbose, "GraphicalBaselineEditViewController: Exiting SetEditorData");
        }

        public override string GetCaption()
        {
            return string.Format(ScmUILibrary_VSResources.GraphicalBaseline_ToolWindow_Title, data.Label);
        }

        public override void RefreshContext(object context)
        {
            // A context that is not a GraphicalBaselineInput becomes a null input. Otherwise the
            // control gets the new input and reloads the browser.
            SetEditorData(context as GraphicalBaselineInput);
            DisplayInitialEditData();
        }

        protected override string EditedArtifactId
        {
            get { return this.artifactId; }
            set { this.artifactId = value; }
        }

        protected override void InitializeBeforeLoad()
        {
        }

        protected override void LayoutEditor()
        {
            RTCTrace.Msg(TraceLevel.Info, "Laying out the workspace/stream editor");
            if (graphicalBaselineControl == null)
            {
                graphicalBaselineControl = new GraphicalBaselineOverviewControl(this);
            }
            AddToEditWindow(graphicalBaselineControl);
        }

        protected override object FetchEditDataOperation(object arg, IProgressMonitor monitor)
        {
            // The whole input arrives through SetEditorData, so there is nothing to load in the
            // background.
            return null;
        }

        protected override void DisplayInitialEditData()
        {
            graphicalBaselineControl.SetInput(data);
        }

        protected override object RunSaveOperation(object arg, IProgressMonitor monitor)
        {
            RTCTrace.Msg(TraceLevel.Verbose, "GraphicalBaselineEditViewController: Entering RunSaveOperation");
            // The settings are written out first, and only then is the editor marked clean.
            graphManager.PersistHistoryGraph();
            editor.Dirty = false;
            RTCTrace.Msg(TraceLevel.Verbose, "GraphicalBaselineEditViewController: Exiting RunSaveOperation");
            return null;
        }

        internal string FormURL(GraphicalBaselineInput newInput, bool debug)
        {
            return graphManager.FormURL(newInput, debug);
        }

        internal void UpdateHistoryGraph(string localUrl)
        {
            // Saves only when the manager reports a change. That means the URL differs from the
            // input's own URL and has a fragment with at least two parameters.
            if (graphManager.UpdateHistoryGraph(localUrl, false))
            {
                Save();
            }
        }
    }
}
