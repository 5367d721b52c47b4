/*
 * Edits auto-lock preferences through a checkbox bound to the DataContext and a nested
 * locks-action control that is given the same DataContext. InitializeOptions copies data into the
 * controls and UpdateSource copies edits back, always returning true. Restoring defaults changes
 * only the controls until UpdateSource runs.
 */
using com.ibm.team.foundation.ui;

namespace com.ibm.team.scm.ui.usercontrols
{
    /// <summary>
    /// Interaction logic for AutoLockOptionsControl.xaml
    /// </summary>
    public partial class AutoLockOptionsControl
    {
        public AutoLockOptionsControl()
        {
            InitializeComponent();
        }

        public void InitializeOptions()
        {
            // Make sure the UI matches the data
            PromptNotifyBeforeLockCheckBox.GetBindingExpression(System.Windows.Controls.CheckBox.IsCheckedProperty).UpdateTarget();
            // The child gets this control's DataContext before its own InitializeOptions, so both
            // read the same data.
            _LocksActionControl.DataContext = DataContext;
            _LocksActionControl.InitializeOptions();
        }

        public bool UpdateSource()
        {
            PromptNotifyBeforeLockCheckBox.GetBindingExpression(System.Windows.Controls.CheckBox.IsCheckedProperty).UpdateSource();
            _LocksActionControl.UpdateSource();

            return true;
        }

        private void RestoreDefaults_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            PromptNotifyBeforeLockCheckBox.IsChecked = true;
            _LocksActionControl.RestoreDefaults();
        }
    }
}
