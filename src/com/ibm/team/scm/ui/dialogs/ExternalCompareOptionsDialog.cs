/*
 * Wraps the shared ExternalCompareOptionsControl in an RTCDialog. The control is bound to the
 * options object as its DataContext and fills its fields once loaded; OK asks it to push its
 * fields back before the options are saved. Cancel closes through IsCancel without calling
 * UpdateSource or Save.
 */
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.usercontrols;

namespace com.ibm.team.scm.ui.dialogs
{
    /// <summary>
    /// Shows the external compare options, as the options page does, so that a failed external
    /// compare can be set up on the spot. OK writes the edited values into the options and saves
    /// them; an executable that fails validation keeps the dialog open.
    /// </summary>
    public class ExternalCompareOptionsDialog : RTCDialog
    {
        private readonly IExternalCompareOptions options;
        private readonly ExternalCompareOptionsControl control;

        public ExternalCompareOptionsDialog(IExternalCompareOptions options)
            : base()
        {
            this.options = options;
            Title = FilesystemClientResources.ExternalCompareOptionsError_Title;
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;

            control = new ExternalCompareOptionsControl();
            control.DataContext = options;
            // Deferred until Loaded, so InitializeOptions runs when the control is in the shown
            // window rather than during construction.
            control.Loaded += delegate { control.InitializeOptions(); };

            Button okButton = new Button();
            okButton.Content = SCMUILibraryResources.ButtonLabel_OK;
            okButton.Margin = new Thickness(4);
            okButton.Padding = new Thickness(8, 2, 8, 2);
            okButton.IsDefault = true;
            okButton.Click += new RoutedEventHandler(okButton_Click);

            Button cancelButton = new Button();
            cancelButton.Content = SCMUILibraryResources.Cancel;
            cancelButton.Margin = new Thickness(4);
            cancelButton.Padding = new Thickness(8, 2, 8, 2);
            cancelButton.IsCancel = true;

            StackPanel buttons = new StackPanel();
            buttons.Orientation = Orientation.Horizontal;
            buttons.HorizontalAlignment = HorizontalAlignment.Right;
            buttons.Children.Add(okButton);
            buttons.Children.Add(cancelButton);

            DockPanel panel = new DockPanel();
            DockPanel.SetDock(buttons, Dock.Bottom);
            panel.Children.Add(buttons);
            // Added after the docked buttons, so the DockPanel's last-child fill gives the control
            // the remaining space.
            panel.Children.Add(control);
            Content = panel;
        }

        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            // A false result leaves DialogResult unset, so the window stays open and Save is not
            // reached.
            if (!control.UpdateSource())
            {
                return;
            }
            // Save runs only after a successful update, so values the control rejected are not
            // written.
            options.Save();
            // Setting DialogResult closes the window and returns true from ShowDialog.
            DialogResult = true;
        }
    }
}
