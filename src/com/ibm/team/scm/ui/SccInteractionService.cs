/*
 * Shows the source control dialogs that callers request through this service: sandbox selection, a
 * progress viewer and the share wizard. Each method builds its dialog and, except for the progress
 * viewer, runs it modally through WPFUtil. Results come back through ref or out parameters plus
 * the return value.
 */
using com.ibm.team.RTC.NET.diagnostic;
using System;
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.foundation.ui.wpf;
using System.Windows.Controls;
using com.ibm.team.foundation.core.operationrunner;
using ScmUIResources = com.ibm.team.scm.ui.resources.ScmUIResources;
using com.ibm.team.foundation.ui.operationrunner;

namespace com.ibm.team.scm.ui
{
    internal class SccInteractionService : ISccInteractionService, SSccInteractionService
    {
        private IServiceProvider serviceProvider;

        public SccInteractionService(IServiceProvider sp)
        {
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "Constructing a new instance of SccInteractionService");
            serviceProvider = sp;
        }

        public Nullable<bool> GetSandboxLocation(ref string sandbox)
        {
            SandboxSelectionDialog sandboxSelectionDialog = new SandboxSelectionDialog(sandbox);
            WPFUtil.ShowModalDialog(sandboxSelectionDialog);
            // The sandbox is overwritten with the dialog's selection whatever the dialog result,
            // so callers should check the returned value before using it.
            sandbox = sandboxSelectionDialog.SelectedSandbox;
            return sandboxSelectionDialog.DialogResult;
        }

        public IProgressViewer GetProgressViewer(String title)
        {
            // No owner is passed. The dialog is returned without being shown, so the caller
            // controls its display.
            return new ProgressMonitorDialog(null,title);
        }

        public bool GetWizardOutput(ShareWizardInput input, out ShareWizardOutput output)
        {
            WizardDialogBox wizardDialog = new WizardDialogBox(null,input);
            bool ret = WPFUtil.ShowModalDialog(wizardDialog).Value;
            // The output is read from the wizard after it closes, regardless of whether the dialog
            // result was true or false.
            output = wizardDialog.WizardOutput;
            return ret;
        }
    }
}
