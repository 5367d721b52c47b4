/*
 * Lets the user pick the seed stream from a picker over the output repository, writing each choice
 * into the shared ShareWizardOutput. The picker's select and unselect events both run
 * UpdateSelection, which keeps SeedWorkspace and the Next button in step. Next builds the
 * following page from the same input and output objects and relays that page's return up the
 * chain. Cancel ends the wizard with WizardResult.Canceled and no data.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.usercontrols.workspacestreampicker;

namespace com.ibm.team.scm.ui
{
    /// <summary>
    /// The share wizard page that follows the choice of a new workspace: it picks the stream of
    /// the output's repository the new workspace is seeded from (SeedWorkspace). Next goes on as
    /// the component page does: several share roots to the project selection, one to the ignore
    /// review.
    /// </summary>
    public class SelectStreamPage : OverridePageFunction
    {
        private readonly ShareWizardInput wizardInput;
        private readonly ShareWizardOutput wizardOutput;
        private readonly WorkspaceStreamPicker picker = new WorkspaceStreamPicker();
        private readonly Button nextButton = new Button();

        public SelectStreamPage(ShareWizardInput wizardInput, ShareWizardOutput wizardOutput)
        {
            this.wizardInput = wizardInput;
            this.wizardOutput = wizardOutput;

            picker.InitPicker(new WorkspaceStreamPickerDataContext(wizardOutput.Repository, false, true, false));
            picker.WorkspaceStreamSelected += (sender, e) => UpdateSelection();
            // Unselecting also goes through UpdateSelection, so a cleared choice sets
            // SeedWorkspace to null instead of leaving the previous stream in the output.
            picker.WorkspaceStreamUnselected += (sender, e) => UpdateSelection();

            StackPanel buttons = new StackPanel();
            buttons.Orientation = Orientation.Horizontal;
            buttons.HorizontalAlignment = HorizontalAlignment.Right;
            buttons.Margin = new Thickness(0, 10, 0, 0);
            buttons.Children.Add(CreateButton(new Button(), "< _Back", (sender, e) => NavigationService.GoBack()));
            buttons.Children.Add(CreateButton(nextButton, "_Next >", nextButton_Click));
            buttons.Children.Add(CreateButton(new Button(), "Cancel", cancelButton_Click));
            // Next starts disabled and UpdateSelection enables it only while a stream is selected,
            // so Next can only be clicked with a stream chosen.
            nextButton.IsEnabled = false;

            DockPanel root = new DockPanel();
            root.Margin = new Thickness(10);
            // The buttons are docked to the bottom and added before the picker, so the picker, as
            // the last child, fills the remaining space.
            DockPanel.SetDock(buttons, Dock.Bottom);
            root.Children.Add(buttons);
            root.Children.Add(picker);
            Content = root;
        }

        private static Button CreateButton(Button button, string label, RoutedEventHandler click)
        {
            button.Content = label;
            button.Width = 75;
            button.Margin = new Thickness(0, 0, 5, 0);
            button.Click += click;
            return button;
        }

        private void UpdateSelection()
        {
            BasicWorkspaceDetails stream = picker.GetSelectedWorkspaceStream();
            // Only the item id and name of the picked stream are copied into a new Workspace for
            // the output.
            wizardOutput.SeedWorkspace = stream == null ? null : new com.ibm.team.scm.Workspace { ItemId = stream.ItemId, Name = stream.Name };
            nextButton.IsEnabled = stream != null;
        }

        private void nextButton_Click(object sender, RoutedEventArgs e)
        {
            OverridePageFunction toPage;
            // For example, two share roots lead to SelectProjectsPage, while a single root, or
            // none, leads to ReviewIgnoresPage.
            if (wizardInput.ShareRoots.Count > 1)
            {
                toPage = new SelectProjectsPage(wizardInput, wizardOutput);
            }
            else
            {
                toPage = new ReviewIgnoresPage(wizardInput, wizardOutput);
            }
            // The next page's result is passed back up through this page to the wizard's caller.
            toPage.OverrideReturn += (page, result) => OverrideOnReturn(result);
            NavigationService.Navigate(toPage);
        }

        private void cancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Canceling returns through the same OverrideOnReturn path as a finished wizard, but
            // with a null payload.
            WizardReturnEventArgs returnArgs = new WizardReturnEventArgs(WizardResult.Canceled, null);
            OverrideOnReturn(new ReturnEventArgs<WizardReturnEventArgs>(returnArgs));
        }
    }
}
