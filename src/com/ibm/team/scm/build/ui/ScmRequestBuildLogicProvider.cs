/*
 * Plugs SCM behaviour into the request-build dialog. On a worker, WorkerRunGetDefintion fetches
 * the build definition and looks up the names of workspaces referenced by workspace-kind
 * properties, caching them by item id. When that work completes, WorkerCompletedGetDefintion fills
 * the dialog's properties, and GetBuildPropertyData consults the cache so a property can show a
 * name instead of an id. For personal builds the class tracks the workspace picked through the
 * browse button, enables submit only once one is picked, and adds it to the requested properties.
 * EditWorspacePropertyHandler shows the same picker for a single property and returns the chosen
 * id and name.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.build;
using com.ibm.team.build.client;
using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.ui;
using com.ibm.team.filesystem.changeset;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.rest.dto;
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.scm.ui.usercontrols.workspacestreampicker;
using System.Windows;
using System.Linq;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client;
using com.ibm.team.foundation.ui.wpf;

namespace com.ibm.team.scm.build.ui
{
    public class ScmRequestBuildLogicProvider : RequestBuildLogicProvider
    {
        /// <summary>
        /// Maps workspace item ids, taken from property values, to workspace names; it is cleared
        /// and refilled on each definition fetch and read by GetBuildPropertyData.
        /// </summary>
        private IDictionary<string, string> wsId2Name;
        /// <summary>
        /// Workspace picked for a personal build; null until the user picks one and reset whenever
        /// the personal-build checkbox is clicked, and SetSubmitButton uses it to gate submission.
        /// </summary>
        private BasicWorkspaceDetails selectedWorkspace;

        public ScmRequestBuildLogicProvider()
        {
            this.wsId2Name = new Dictionary<string, string>();
        }

        /// <summary>
        /// Get the build definition from server.
        /// </summary>
        /// <param name="argument">definition</param>
        /// <param name="monitor">progress monitor</param>
        /// <returns>A BuildDefinition</returns>
        public override BuildDefinition WorkerRunGetDefintion(BuildDefinitionWrapper argument, IProgressMonitor monitor)
        {
            try
            {
                // The work is sized at 100 units, and half of it is reported once the repository
                // has been resolved.
                monitor = ProgressMonitorUtil.BeginWork(monitor, BuildUIResourceUtil.FetchingBuildDef, 100);
                var repo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(argument.RepositoryURL);
                monitor.Worked(50);
                var buildDef = BuildClient.DefaultInstance.GetBuildDefinition(repo, argument.ItemId);

                if (buildDef != null && buildDef.Properties != null)
                {
                    // Cleared first so names from an earlier fetch of another definition do not
                    // linger.
                    wsId2Name.Clear();
                    //Fetch workspace name for workspace type properties
                    foreach (BuildProperty property in buildDef.Properties)
                    {
                        // A lookup is made only for displayed, non-empty, workspace-kind values
                        // not already resolved, so two properties naming the same workspace cost
                        // one server call.
                        if (RequestBuild.shouldDisplayProperty(property) && !string.IsNullOrEmpty(property.Value) &&
                            BuildPropertyData.WORKSPACE_KIND.Equals(property.Kind) && !wsId2Name.ContainsKey(property.Value))
                        {
                            // A failed lookup is traced and skipped so one unreadable workspace
                            // does not abort the whole fetch; that property then shows its raw id.
                            try
                            {
                                var wsDto = ScmClient.DefaultInstance.GetWorkspace(repo, property.Value, null);
                                if (wsDto != null && wsDto.Workspace != null)
                                {
                                    wsId2Name[property.Value] = wsDto.Workspace.Name;
                                }
                            }
                            catch (Exception e)
                            {
                                RTCTrace.Exception(e);
                            }
                        }
                    }
                }
                return buildDef;
            }
            finally
            {
                // Runs on both normal return and exception, so the monitor is always closed.
                monitor.Done();
            }
        }

        /// <summary>
        /// Sets success result to the dialog box.
        /// </summary>
        /// <param name="argument">definition</param>
        /// <param name="result">build definition</param>
        /// <param name="isCanceled">is cancel</param>
        /// <param name="exception">encountered exception</param>
        public override void WorkerCompletedGetDefintion(BuildDefinitionWrapper argument, BuildDefinition result, bool isCanceled, Exception exception)
        {
            try
            {
                // Cancellation, an error or a missing definition all collapse both expanders; the
                // finally block still updates the submit button.
                if (isCanceled || exception != null || result == null)
                {
                    RequestBuildDlg.SetBuildOptionsExpander(false);
                    RequestBuildDlg.SetBuildPropertiesExpander(false);
                    return;
                }
                //Need to dispaly SCM properties under BuildProperties inspite of original behavior of displaying them under BuildOptions
                if (result.Properties != null)
                {
                    RequestBuildDlg.SetBuildOptionsExpander(true);
                    RequestBuildDlg.SetBuildPropertiesExpander(true);
                    RequestBuildDlg.PopulateProperties(result.Properties);
                    // The build options expander is hidden when no configuration element carries
                    // the SCM element id.
                    if (!IsBuildScmConfiguration(result.ConfigurationElements))
                    {
                        RequestBuildDlg.SetBuildOptionsExpanderVisibility(Visibility.Collapsed);
                    }
                }
            }
            catch (Exception)
            {
                // An exception while filling the dialog is swallowed and treated like a failed
                // fetch.
                RequestBuildDlg.SetBuildOptionsExpander(false);
                RequestBuildDlg.SetBuildPropertiesExpander(false);
            }
            finally
            {
                // Runs on every path, including the early return above.
                SetSubmitButton();
            }
        }

        /// <summary>
        /// Determines whether [is build scm configuration] [the specified param].
        /// </summary>
        /// <param name="param">The param.</param>
        /// <returns></returns>
        protected static bool IsBuildScmConfiguration(IEnumerable<BuildConfigurationElement> param)
        {
            if (param != null)
            {
                foreach (var element in param)
                {
                    // Exact, case-sensitive match; elements with a null id are skipped rather than
                    // throwing.
                    if (element.ElementId != null && element.ElementId.Equals("com.ibm.team.build.jazzscm"))
                    {   
                        return true;
                    }
                }
            }
            return false;
        }
        
        /// <summary>
        /// Sets the submit button.
        /// </summary>
        public override void SetSubmitButton()
        {
            // A personal build needs a picked workspace, e.g. right after ticking the checkbox
            // selectedWorkspace is null, so submit stays disabled until the user browses; other
            // builds can always submit.
            if (this.RequestBuildDlg.IsPersonalBuild())
            {
                this.RequestBuildDlg.SetSubmitButton(this.selectedWorkspace != null);
            }
            else
            {
                this.RequestBuildDlg.SetSubmitButton(true);
            }
        }

        /// <summary>
        /// Personal builds the check box clicked.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        public override void PersonalBuildCheckBoxClicked(object sender, RoutedEventArgs e)
        {
            // The browse button follows the checkbox state, and the text and selection are cleared
            // in both directions so a stale workspace cannot be submitted.
            this.RequestBuildDlg.SetRepoBrowseButton(this.RequestBuildDlg.IsPersonalBuild());
            this.RequestBuildDlg.SetRepoText(null);
            selectedWorkspace = null;
            SetSubmitButton();
        }


        /// <summary>
        /// Overrides the <see cref="RequestBuildLogicProvider.RepoBrowseButtonClick"/>
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="routedEventArgs">The routed event args.</param>
        /// <param name="defWrapper">The definition wrapper.</param>
        public override void RepoBrowseButtonClick(object sender, RoutedEventArgs routedEventArgs, BuildDefinitionWrapper defWrapper)
        {
            // Opens workspace/stream picker dialog. After user makes selection, sets the selected workspace/stream name in textbox and sets
            // its details in member vairiable
            var workspace = Util.GetSelectedWorkspaceOrStream(this.RequestBuildDlg, defWrapper, false, SelectionType.WORKSPACE);
            // A cancelled picker returns null, which keeps any previous selection.
            if (workspace != null)
            {
                selectedWorkspace = workspace;
                this.RequestBuildDlg.SetRepoText(selectedWorkspace.Name);
            }
            SetSubmitButton();
        }

        /// <summary>
        /// Overrides the <see cref="RequestBuildLogicProvider.AddBuildWorkspace"/>
        /// </summary>
        /// <param name="modifiedProperties">List of requested properties</param>
        public override void AddBuildWorkspace(List<BuildPropertyData> modifiedProperties)
        {
            // Nothing is added unless this is a personal build with a picked workspace.
            if (this.RequestBuildDlg.IsPersonalBuild() && this.selectedWorkspace != null)
            {
                if (this.RequestBuildDlg.PvtBuildWorksapceData == null)
                {
                    // Created once and reused on later submissions; the next line then overwrites
                    // its value with the current item id, so changing the workspace between
                    // requests sends the new id.
                    this.RequestBuildDlg.PvtBuildWorksapceData = new BuildPropertyData(selectedWorkspace.Name, selectedWorkspace.ItemId, string.Empty, false);
                }
                this.RequestBuildDlg.PvtBuildWorksapceData.Value = this.RequestBuildDlg.PvtBuildWorksapceData.InternalValue = selectedWorkspace.ItemId;
                modifiedProperties.Add(this.RequestBuildDlg.PvtBuildWorksapceData);
            }
        }

        public static void EditWorspacePropertyHandler(DependencyObject parent, ITeamRepository repository, out string internalValue, out string displayValue)
        {
            // Opens workspace/stream picker dialog. After user makes selection, returns the selected workspace id and name
            internalValue = displayValue = null;
            var pickerDataContext = new WorkspaceStreamPickerDataContext(repository, false);
            var dialog = new WorkspaceStreamPickerDialog(parent, pickerDataContext);
            WPFUtil.ShowModalDialog(dialog);
            // A DialogResult of null, as when the dialog closes without a result, counts as false,
            // and both outputs stay null.
            if (dialog.DialogResult.GetValueOrDefault() && dialog.SelectedWorkspace != null)
            {
                internalValue = dialog.SelectedWorkspace.ItemId;
                displayValue = dialog.SelectedWorkspace.Name;
            }
        }

        public override BuildPropertyData GetBuildPropertyData(BuildProperty buildProperty)
        {
            string displayValue = buildProperty.Value;
            // On a miss TryGetValue sets displayValue to null, so it is restored to the raw value;
            // e.g. an id missing from the cache is shown as the id itself, while a null or empty
            // value skips the lookup and is kept as is.
            if(!string.IsNullOrEmpty(buildProperty.Value) && !wsId2Name.TryGetValue(buildProperty.Value, out displayValue))
            {
                displayValue = buildProperty.Value;
            }
            return new BuildPropertyData(buildProperty.Name,
                                         displayValue,
                                         buildProperty.Value,
                                         buildProperty.Description,
                                         buildProperty.Hidden,
                                         buildProperty.Kind,
                                         buildProperty.GenericEditAllowed,
                                         buildProperty.Required);
        }
    }
}
