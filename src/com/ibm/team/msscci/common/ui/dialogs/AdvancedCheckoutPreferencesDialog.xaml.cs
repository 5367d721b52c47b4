/*
 * Dialog for the single lock-on-checkout preference. The constructor shows the stored value from
 * the shared preference manager in the checkbox. PerformAction writes the checkbox back before
 * handing off to the base dialog, so the preference changes only when PerformAction runs.
 */
using System.Windows;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.repository.common;
using com.ibm.team.workitem.ui.dialogs.workitemselection;
using com.ibm.team.workitem.ui.explorer.attributes;
using com.ibm.team.msscci.resources;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.msscci.common.@internal.preferences;
namespace com.ibm.team.msscci.common.ui.dialogs
{
	/// <summary>
	/// Interaction logic for AdvancedCheckoutPreferencesDialog.xaml
	/// </summary>
	public partial class AdvancedCheckoutPreferencesDialog : RTCDialog
	{
		public AdvancedCheckoutPreferencesDialog(DependencyObject parent)
		{
			InitializeComponent();

			// The parent is used only to set the owning window.
			WPFUtil.ParentToWin32Window(parent, this);

			this.Title = string.Format("{0} {1}", JazzScmScciResourcesUtil.Advanced, JazzScmScciResourcesUtil.CheckOutPreferences_Header);
			this.checkoutOptionGroup.Header = JazzScmScciResourcesUtil.CheckOutPreferences_Header;
			this.checkout_LockFile.Content= JazzScmScciResourcesUtil.CheckOutPreferences_LockFile;
			this.buttonPanel.PerformActionLabel = JazzScmScciResourcesUtil.OkButton;
			this.buttonPanel.CancelActionLabel = JazzScmScciResourcesUtil.Cancel;
			this.buttonPanel.SetActionHandler(this);
			checkout_LockFile.IsChecked = MsScciPreferenceManager.DefaultInstance.SccPreferences.LockFileOnCheckout;
		}

		public override void PerformAction()
		{
			// == true maps an indeterminate (null) IsChecked to false.
			MsScciPreferenceManager.DefaultInstance.SccPreferences.LockFileOnCheckout = (checkout_LockFile.IsChecked == true);
			base.PerformAction();
		}
	}
}
