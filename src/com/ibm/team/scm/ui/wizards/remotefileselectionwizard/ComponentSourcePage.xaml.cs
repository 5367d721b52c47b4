/*
 * Lets the user choose where the remote version of a component comes from (a component baseline, a
 * snapshot, or a workspace or stream) and records that choice in the shared wizard data. The page
 * takes its data object from the controller, so the pages built by that controller read and write
 * the same RemoteFileSelectionData instance. OnSourceSelection turns the checked radio button into
 * the two flags SelectBaselineAsSource and SelectBaselineSetAsSource. The stream page reads these
 * flags to decide whether to finish directly or move on to snapshot selection. Finish does nothing
 * here, so leaving the page depends on Next, which a source selection enables.
 */
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System.Windows.Threading;

using com.ibm.team.foundation.ui.usercontrols;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;
using com.ibm.team.scm.client;
using com.ibm.team.scm;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.rest.dto;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository;

namespace com.ibm.team.scm.ui.wizards.remotefileselectionwizard
{
    /// <summary> 
    /// Compare With Wizard(2.0) Component Source Page.
    /// </summary>
    public partial class ComponentSourcePage : RTCPage
    {
        
        /// <summary>
        /// Compare With Wizard component source page constructor.
        /// </summary>
        /// <param name="controller">Wizard controller.</param>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "The sections object is saved as a page member for usage in other methods")]
        [SuppressMessage("Microsoft.Globalization", "CA1303:DoNotPassLiteralsAsLocalizedParameters", MessageId = "com.ibm.team.scm.ui.wizards.SectionPatternBuilder.Namespace", Justification = "This is a namespace definition (and therefore don't need to be localized)")]
        public ComponentSourcePage(SelectRemoteFileWizardController controller)
        {
            this.Controller = controller;
            this.DataContext = data;
            
            // The page shares the controller's wizard data object rather than keeping its own
            // copy, so flags written here are seen by later pages.
            this.data = this.Controller.WizardData as RemoteFileSelectionData;
            
            InitializeComponent();
            
            // Hands this page to the button panel so the panel's Next and Finish buttons act on
            // this page.
            this.ButtonPanel.SetNavigationHandler(this);
        }
        #region data model

        /// <summary>
        /// Compare with remote wizard data.
        /// </summary>
        private RemoteFileSelectionData data;

        /// <summary>
        /// Handles the selection completed for source of remote file.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event data.</param>
        private void OnSourceSelection(object sender, RoutedEventArgs e)
        {
            // The null check guards against the handler running before the button panel is
            // available.
            if(this.ButtonPanel != null)
            {
                // Any source choice enables Next and disables Finish, because each source still
                // needs a later page.
                this.ButtonPanel.EnableNextButton = true;
                this.ButtonPanel.EnableFinishButton = false;
            }
            if (this.RadioButton_ComponentBaseline.IsChecked.GetValueOrDefault() == true)
            {
                // Baseline source: only SelectBaselineAsSource is set.
                data.SelectBaselineAsSource = true;
                data.SelectBaselineSetAsSource = false;

            }
            else if (this.RadioButton_ComponentFromSnapshot.IsChecked.GetValueOrDefault() == true)
            {
                // Snapshot source: StreamWorkspaceSelectionPage sees SelectBaselineSetAsSource and
                // routes to the snapshot page instead of finishing.
                data.SelectBaselineAsSource = false;
                data.SelectBaselineSetAsSource = true;
            }
            else if (this.RadioButton_ComponentFromWorkspaceStream.IsChecked.GetValueOrDefault() == true)
            {
                // A workspace or stream source clears both flags, so the stream page can finish
                // once the component is found there; if no radio button is checked, the flags keep
                // their previous values.
                data.SelectBaselineAsSource = false;
                data.SelectBaselineSetAsSource = false;
            }
        }

        #endregion
        #region Methods
        /// <summary>
        /// Finish the wizard.
        /// </summary>
        public override void Finish()
        {
        }

        #endregion
    } 
}
