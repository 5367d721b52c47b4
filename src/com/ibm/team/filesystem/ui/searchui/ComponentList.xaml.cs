/*
 * Modal window that lets the user pick one component from a picker bound to a repository and
 * exposes the pick as SelectedComponent. The OK button is enabled only for a non-null, non-special
 * item. Double-click or OK re-reads the selection and closes the window with a true result when it
 * qualifies.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.scm.ui.searchdata;
using com.ibm.team.filesystem.ui.usercontrols;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;


namespace com.ibm.team.filesystem.ui.searchui
{
    /// <summary>
    /// Interaction logic for ComponentList.xaml
    /// </summary>
    public partial class ComponentList : System.Windows.Window
    {
        public ComponentData SelectedComponent { get; private set; }


        /// <summary>
        /// parent owns the window. containerItemId is not read in this constructor.
        /// </summary>
        public ComponentList(System.Windows.DependencyObject parent, RepositoryInfo repository, string containerItemId)
        {
            InitializeComponent();
            WPFUtil.ParentToWin32Window(parent, this);

            this.Picker.InitPicker(repository);
            Picker.ComponentDoubleClicked += OnFinish;
            Picker.ComponentSelectionChanged += OnSelectionChanged;
        }

        private void OnOk(object sender, System.Windows.RoutedEventArgs e)
        {
            this.DialogResult = GetSelectedComponent();
        }

        public void FetchComponents()
        {
            // Blocks until the window closes, so SelectedComponent is read after this returns.
            WPFUtil.ShowModalDialog(this);
        }

        private void OnFinish(object obj, EventArgs args)
        {
            if (GetSelectedComponent())
                this.DialogResult = true;
        }

        private void OnSelectionChanged(object obj, EventArgs args)
        {
            this.okButton.IsEnabled = GetSelectedComponent();
        }
        
        /// <summary>
        /// SelectedComponent is refreshed from the picker's list as a side effect, so it can hold a
        /// special item even when this returns false.
        /// </summary>
        private bool GetSelectedComponent()
        {
            SelectedComponent = Picker.ListBox_SearchResult.SelectedItem as ComponentData;
            return SelectedComponent != null && !SelectedComponent.IsSpecial;
        }
    }
}
