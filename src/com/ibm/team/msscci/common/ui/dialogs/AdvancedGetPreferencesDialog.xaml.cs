/*
 * Dialog for the preference to overwrite local files on get, which can only be created through
 * GetDialogInstance because the constructor is private. On open it shows the stored flag from the
 * shared preference manager. PerformAction stores the checkbox state before calling the base
 * implementation.
 */
using System.Windows;
using com.ibm.team.msscci.resources;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.msscci.common.@internal.preferences;

namespace com.ibm.team.msscci.common.ui.dialogs
{
    /// <summary>
    /// Interaction logic for AdvancedGetPreferencesDialog.xaml
    /// </summary>
    public partial class AdvancedGetPreferencesDialog : RTCDialog
    {
        public static AdvancedGetPreferencesDialog GetDialogInstance(DependencyObject parent)
        {
            // Debug.Assert fires only in debug builds; in release builds a null parent is passed
            // on to the constructor unchecked.
            System.Diagnostics.Debug.Assert(null != parent, "Unexpected null DependncyObject");
            return new AdvancedGetPreferencesDialog(parent);
        }

        private AdvancedGetPreferencesDialog(DependencyObject parent)
        {
            InitializeComponent();

            WPFUtil.ParentToWin32Window(parent, this);
            this.Title = string.Format("{0} {1}", JazzScmScciResourcesUtil.Advanced, JazzScmScciResourcesUtil.GetPreferences_GroupTitle);
            this.getOptionGroup.Header = JazzScmScciResourcesUtil.GetPreferences_GroupTitle;
            this.get_OverwriteLocals.Content = JazzScmScciResourcesUtil.GetPreferences_OverwriteLocalsPref;

            this.buttonPanel.PerformActionLabel = JazzScmScciResourcesUtil.OkButton;
            this.buttonPanel.CancelActionLabel = JazzScmScciResourcesUtil.Cancel;
            this.buttonPanel.SetActionHandler(this);
            this.get_OverwriteLocals.IsChecked = MsScciPreferenceManager.DefaultInstance.SccPreferences.GetOverwriteLocal;
        }

        public override void PerformAction()
        {
            // == true maps an indeterminate (null) IsChecked to false.
            MsScciPreferenceManager.DefaultInstance.SccPreferences.GetOverwriteLocal = (get_OverwriteLocals.IsChecked == true);
            base.PerformAction();
        }
    }
}
