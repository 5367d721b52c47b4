/*
 * Root page function of the new-work-item wizard. On start it navigates to the work item type page
 * when the context already has a project area whose repository is in NORMAL state, and to the
 * project area page otherwise. Either page's return is relayed as a WizardReturn event that
 * carries the result and the shared context, after which the launcher itself returns.
 */
using System.Windows.Navigation;
using com.ibm.team.repository.common;
using com.ibm.team.workitem.ui.wizards.common;

namespace com.ibm.team.workitem.ui.wizards.newworkitem
{
    class NewWorkItemWizardLauncher : OverridePageFunction
    {
        private readonly INewWorkItemWizardContext context;

        public event WizardReturnEventHandler WizardReturn;

        public NewWorkItemWizardLauncher(INewWorkItemWizardContext context)
        {
            this.context = context;
        }

        protected override void Start()
        {
            base.Start();
            // KeepAlive keeps this page function instance in the navigation history instead of
            // recreating it, so its event subscribers stay attached.
            KeepAlive = true;

            CreateFirstPage();
        }

        public void wizardPage_Return(object sender, ReturnEventArgs<WizardResult> e)
        {
            if (WizardReturn != null)
            {
                // The context goes in as Data, so listeners read ProjectArea and Type from it.
                WizardReturn(this, new WizardReturnEventArgs(e.Result, context));
            }

            // Ends this page function with no return value; the result already reached listeners
            // through the event above.
            OnReturn(null);
        }

        private void CreateFirstPage()
        {
            // Without a project area, or when its repository is not in NORMAL state, the user must
            // pick a project area first.
            if (context.ProjectArea != null && context.ProjectArea.Parent.State == TeamRepositoryState.NORMAL)
                CreateWorkItemTypePage();
            else
                CreateProjectAreaPage();
        }

        private void CreateProjectAreaPage()
        {
            SelectProjectAreaWizardPage projectAreaPage = new SelectProjectAreaWizardPage(context);
            projectAreaPage.OverrideReturn += wizardPage_Return;

            // Navigation happens only when the page function is hosted; without a
            // NavigationService, no page is shown.
            if (NavigationService != null)
            {
                NavigationService.Navigate(projectAreaPage);
            }
        }

        private void CreateWorkItemTypePage()
        {
            SelectWorkItemTypeWizardPage selectTypePage = new SelectWorkItemTypeWizardPage(context);
            selectTypePage.OverrideReturn += wizardPage_Return;

            if (NavigationService != null)
            {
                NavigationService.Navigate(selectTypePage);
            }
        }

    }
}
