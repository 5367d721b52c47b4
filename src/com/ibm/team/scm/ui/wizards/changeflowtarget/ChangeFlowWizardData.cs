/*
 * Binds the change-flow input to the ChangeFlowTargetWizard page. It has no parent and uses the
 * ChangeFlow title. The base operation is replaced by a no-op, because the page saves the target
 * itself.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.scm.client;
using com.ibm.team.repository.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.scm.rest.dto;
using com.ibm.team.repository.common;
using com.ibm.team.scm;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.wizards.changeflowtarget
{
    public class ChangeFlowWizardData : FlowTargetPickerData
    {
        public ChangeFlowWizardData(FlowTargetInputObject input) : base(input, null, SCMUILibraryResources.ChangeFlow) {}

        public override Page CreateFirstPage()
        {
            return new ChangeFlowTargetWizard(this);
        }

        protected override Object RunOperation(Object arg, IProgressMonitor monitor)
        {
            // Returning null instead of throwing lets the Finished path complete without error.
            return null;
        }
    }
}
