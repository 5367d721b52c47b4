/*
 * Builds the problem page in code: a ConfirmOverwriteContent listing the given problems, an
 * overwrite check box tied to the shared LoadWizardData, and a row of Back, Finish and Cancel
 * buttons. Finish and Cancel end the wizard through data.OnReturn, passing that same data. Back
 * returns through the navigation history.
 */
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.usercontrols;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.scm.ui.wizards.loadrepositoryworkspace
{
    /// <summary>
    /// The third load page when the load may go on despite its problems: the problems are listed
    /// and Finish loads anyway. The check box overwrites local changes (the inverse of
    /// PreserveLocalChanges), as on the overlap page.
    /// </summary>
    public class LoadRepositoryConflictPage : Page
    {
        public readonly LoadWizardData data;

        public LoadRepositoryConflictPage(LoadWizardData data, List<LoadProblem> problems)
        {
            this.data = data;

            ConfirmOverwriteContent content = new ConfirmOverwriteContent();
            content._List.ItemsSource = problems;
            content._Title.Content = SCMUILibraryResources.LoadRepositoryConflictPage_problem_dialog_title;

            CheckBox overwriteLocal = new CheckBox();
            overwriteLocal.Content = "Overwrite local changes";
            overwriteLocal.Margin = new Thickness(8, 4, 8, 4);
            // The box shows the inverse of PreserveLocalChanges and writes it back on each change:
            // with preserve true the box starts clear, and checking it sets preserve to false.
            overwriteLocal.IsChecked = !data.PreserveLocalChanges;
            overwriteLocal.Checked += (sender, e) => data.PreserveLocalChanges = false;
            overwriteLocal.Unchecked += (sender, e) => data.PreserveLocalChanges = true;

            StackPanel buttons = new StackPanel();
            buttons.Orientation = Orientation.Horizontal;
            buttons.HorizontalAlignment = HorizontalAlignment.Right;
            buttons.Margin = new Thickness(8);
            buttons.Children.Add(CreateButton("< Back", (sender, e) => NavigationService.GoBack()));
            // Finish ends the wizard as Finished with no further check on this page.
            buttons.Children.Add(CreateButton("Finish", (sender, e) => data.OnReturn(this, new WizardReturnEventArgs(WizardResult.Finished, data))));
            buttons.Children.Add(CreateButton("Cancel", (sender, e) => data.OnReturn(this, new WizardReturnEventArgs(WizardResult.Canceled, data))));

            DockPanel root = new DockPanel();
            // Docked children stack in the order they are added, so the buttons take the bottom
            // edge and the check box sits above them. The content, added last, fills what remains.
            DockPanel.SetDock(buttons, Dock.Bottom);
            DockPanel.SetDock(overwriteLocal, Dock.Bottom);
            root.Children.Add(buttons);
            root.Children.Add(overwriteLocal);
            root.Children.Add(content);
            Content = root;
        }

        private static Button CreateButton(string label, RoutedEventHandler click)
        {
            Button button = new Button();
            button.Content = label;
            button.MinWidth = 75;
            button.Margin = new Thickness(0, 0, 4, 0);
            button.Click += click;
            return button;
        }
    }
}
