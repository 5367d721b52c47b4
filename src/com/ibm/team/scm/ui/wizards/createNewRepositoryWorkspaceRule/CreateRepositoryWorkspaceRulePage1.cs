/*
 * Adapts the new-workspace first page for creating a workspace rule. When hideFlow is set, it
 * hides the three flow choices, forces the stream flow, opens the project area tree and sets the
 * title and summary. Next is then allowed only once the wizard data holds a seed stream.
 */
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.wizards.newrepositoryworkspace;

namespace com.ibm.team.scm.ui.wizards.createNewRepositoryWorkspaceRule
{
    public class CreateRepositoryWorkspaceRulePage1 : NewRepositoryWorkspace_Page1
    {
        public CreateRepositoryWorkspaceRulePage1(NewRepositoryWorkspaceWizardController controller, bool hideFlow, string title)
            : base(controller)
        {
            if (hideFlow)
            {
                RadioButton_BackupWork.IsEnabled = false;
                RadioButton_BackupWork.Visibility = System.Windows.Visibility.Collapsed;
                RadioButton_FromSnapshot.IsChecked = false;
                RadioButton_FromSnapshot.Visibility = System.Windows.Visibility.Collapsed;
                RadioButton_FlowToStream.IsChecked = true;
                RadioButton_FlowToStream.Visibility = System.Windows.Visibility.Collapsed;
                // The base constructor disables the tree; it is re-enabled here because the stream
                // flow is already forced and no radio change will enable it.
                TreeView_ProjectArea.IsEnabled = true;
                WindowTitle = title;
                // Next stays off until a stream node is picked in the tree.
                Button_Next.IsEnabled = false;
                TopStackPanel.PanelSummary = SCMUILibraryResources.PopulateWorkspaceFromStream;
            }
        }

        internal override void EnableNextButton(bool isEnable)
        {
            // A false request is always honoured, so every disabling path in the base page still
            // works.
            if (isEnable == false)
            {
                Button_Next.IsEnabled = false;
                return;
            }

            // The `as` cast yields null when the wizard data is not rule data; a true request is
            // then overridden and Next stays disabled.
            CreateRepositoryWorkspaceRuleWizardData wsData = Controller.WizardData as CreateRepositoryWorkspaceRuleWizardData;
            if (wsData == null || wsData.SeedStream == null)
            {
                Button_Next.IsEnabled = false;
                return;
            }

            Button_Next.IsEnabled = true;
        }


    }
}
