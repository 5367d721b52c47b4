/*
 * First page of the new work item wizard. It lists the project areas held in the shared wizard
 * context, writes the user's choice back to that context and moves on to the work item type page.
 * Going forward reuses the kept-alive type page from the navigation history when there is one.
 * Otherwise it builds a new type page that shares the same context. Whatever result the type page
 * returns is passed on through OverrideOnReturn, so the wizard's caller gets one result from
 * whichever page ends it.
 */
using System.Windows.Controls;
using com.ibm.team.process.common;
using com.ibm.team.workitem.ui.explorer.attributes;
using System.Collections.ObjectModel;
using System.Windows.Input;
using com.ibm.team.workitem.ui.wizards.common;
using System.Collections.Generic;
using System.Windows.Navigation;

namespace com.ibm.team.workitem.ui.wizards.newworkitem
{
    public partial class SelectProjectAreaWizardPage : OverridePageFunction
    {
        private readonly INewWorkItemWizardContext context;

        public SelectProjectAreaWizardPage(INewWorkItemWizardContext context)
        {
            // Keeps this page instance in the navigation history, so going back from the type page
            // shows it with its list and selection intact.
            KeepAlive = true;
            InitializeComponent();
            this.context = context;
            ShowProjectAreas();
            // The handlers are attached after ShowProjectAreas, so the initial selection does not
            // run ProjectAreaSelectionChanged.
            projectAreasListBox.MouseDoubleClick += new MouseButtonEventHandler(ProjectAreaDoubleClicked);
            projectAreasListBox.SelectionChanged += new SelectionChangedEventHandler(ProjectAreaSelectionChanged);
        }

        private void nextButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (NavigationService != null && NavigationService.CanGoForward)
            {
                NavigationService.GoForward();
            }
            else
            {
                CreateWorkItemTypePage();
            }
        }

        private void cancelButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            OverrideOnReturn(new ReturnEventArgs<WizardResult>(WizardResult.Canceled));
        }

        private void finishButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            OverrideOnReturn(new ReturnEventArgs<WizardResult>(WizardResult.Finished));
        }

        public void wizardPage_Return(object sender, ReturnEventArgs<WizardResult> e)
        {
            OverrideOnReturn(e);
        }

        private void ProjectAreaDoubleClicked(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            nextButton_Click(sender, e);
        }

        private void ProjectAreaSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (projectAreasListBox.HasItems)
            {
                context.ProjectArea = (ProjectAreaWorkingCopy)projectAreasListBox.SelectedItem;
                // Finish is enabled only when the selected area is the one the type page recorded
                // on Back, which is the area its type was chosen for.
                if (context.ProjectArea != context.LastProjectAreaUsed)
                {
                    finishButton.IsEnabled = false;
                }
                else
                {
                    finishButton.IsEnabled = true;
                }
            }
        }

        private void ShowProjectAreas()
        {
            List<ProjectAreaWorkingCopy> pawcs = context.AvailableProjectAreas;
            // With a null or empty list the list box gets no data context and the selection stays
            // unset.
            if (pawcs != null && pawcs.Count > 0)
            {
                projectAreasListBox.DataContext = new ObservableCollection<ProjectAreaWorkingCopy>(pawcs);
                projectAreasListBox.SelectedItem = context.ProjectArea;
            }
        }

        private void CreateWorkItemTypePage()
        {
            SelectWorkItemTypeWizardPage newWorkItemTypePage = new SelectWorkItemTypeWizardPage(context);
            // The type page's result comes back through wizardPage_Return and is relayed from
            // here. Without a NavigationService the new page is built but never shown.
            newWorkItemTypePage.OverrideReturn += new ReturnEventHandler<WizardResult>(wizardPage_Return);
            if (NavigationService != null)
            {
                NavigationService.Navigate(newWorkItemTypePage);
            }
        }
    }
}
