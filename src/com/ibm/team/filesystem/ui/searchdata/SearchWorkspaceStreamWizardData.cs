/*
 * Wizard data for picking a single workspace or stream. CreateFirstPage builds the picker page and
 * keeps it, so that GetSelectedData can later read the picker's current selection. RunOperation
 * does no work and returns null.
 */
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.filesystem.ui.resources;

using com.ibm.team.filesystem.ui.searchui;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.wizards;
using com.ibm.team.scm.ui.wizards.changeflowtarget;


namespace com.ibm.team.filesystem.ui.searchdata
{
    public class SearchWorkspaceStreamWizardData : FlowTargetPickerData {
        private WorkspaceStreamPickerPage page;

        public SearchWorkspaceStreamWizardData(FlowTargetInputObject input)
            : base(input, null, FilesystemUILibraryResources.WorksapceOrStream) {
        }

        /// <summary>
        /// Creates the first wizard page for the Wizard.
        /// </summary>
        /// <returns></returns>
        public override Page CreateFirstPage() {
            page = new WorkspaceStreamPickerPage(this);
            return page;
        }


        protected override object RunOperation(object arg, IProgressMonitor monitor) {
            return null;
        }

        /// <summary>
        /// Some workspace/stream was selected on the page.
        /// </summary>
        /// <returns></returns>
        public WorkspaceViewModel GetSelectedData() {
            // The page field is null until CreateFirstPage has run, so asking for the selection
            // before the page exists yields null.
            if (page == null) {
                return null;
            }
            return page.picker.GetSelection();
        }
    }
}
