using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.dialogs
{
    /// <summary>
    /// Shows the source control properties of one or more resources (the resource extenders) in
    /// a property grid, where the editable ones can be changed in place.
    /// </summary>
    public class PropertyBrowserDialog : RTCDialog
    {
        private readonly IList extenders;
        private readonly System.Windows.Forms.PropertyGrid propertyGrid;

        /// <summary>
        /// Raised when the user asks to read the properties again.
        /// </summary>
        public event EventHandler<RefreshPropertiesArgs> RefreshRequested;

        /// <param name="parent">the element the dialog is modal to, or null</param>
        /// <param name="resourcePath">the resource shown, for the title; null when several are</param>
        /// <param name="extenders">the resource extenders to show</param>
        public PropertyBrowserDialog(DependencyObject parent, string resourcePath, IList extenders)
            : base(parent)
        {
            this.extenders = extenders;
            Title = string.IsNullOrEmpty(resourcePath)
                ? SCMUILibraryResources.PropertyBrowserDialog_Title
                : string.Format(SCMUILibraryResources.PropertyBrowserDialog_TitleWithResource, resourcePath);
            Width = 500;
            Height = 450;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;

            propertyGrid = new System.Windows.Forms.PropertyGrid();
            propertyGrid.ToolbarVisible = false;
            object[] selected = new object[extenders.Count];
            extenders.CopyTo(selected, 0);
            propertyGrid.SelectedObjects = selected;
            WindowsFormsHost host = new WindowsFormsHost();
            host.Child = propertyGrid;

            Button refreshButton = new Button();
            refreshButton.Content = SCMUILibraryResources.PropertyBrowserDialog_Refresh;
            refreshButton.Margin = new Thickness(4);
            refreshButton.Padding = new Thickness(8, 2, 8, 2);
            refreshButton.Click += new RoutedEventHandler(refreshButton_Click);

            Button closeButton = new Button();
            closeButton.Content = SCMUILibraryResources.PropertyBrowserDialog_Close;
            closeButton.Margin = new Thickness(4);
            closeButton.Padding = new Thickness(8, 2, 8, 2);
            closeButton.IsCancel = true;
            closeButton.IsDefault = true;
            closeButton.Click += delegate { Close(); };

            StackPanel buttons = new StackPanel();
            buttons.Orientation = Orientation.Horizontal;
            buttons.HorizontalAlignment = HorizontalAlignment.Right;
            buttons.Children.Add(refreshButton);
            buttons.Children.Add(closeButton);

            DockPanel panel = new DockPanel();
            DockPanel.SetDock(buttons, Dock.Bottom);
            panel.Children.Add(buttons);
            panel.Children.Add(host);
            Content = panel;
        }

        /// <summary>
        /// The extenders drop their cached values, then the grid reads them again.
        /// </summary>
        private void refreshButton_Click(object sender, RoutedEventArgs e)
        {
            EventHandler<RefreshPropertiesArgs> handler = RefreshRequested;
            if (handler != null)
            {
                handler(this, new RefreshPropertiesArgs(extenders));
            }
            propertyGrid.Refresh();
        }

        /// <summary>
        /// Shows the dialog modally; dialogs it opens in turn may be modal over it.
        /// </summary>
        public bool? ShowModalDialogOverridableByChildren()
        {
            return WPFUtil.ShowModalDialogOverridableByChildren(this);
        }
    }
}
