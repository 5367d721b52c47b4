/*
 * Preference dialog: loads its layout, parents it to the caller's window, labels its OK and Cancel
 * buttons from resources, and saves the preference control's settings when its action runs.
 */
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.wpf;
using System.Windows;
using resources = com.ibm.team.msscci.resources;

namespace com.ibm.team.msscci.common.ui.dialogs
{
	public partial class PreferenceWindow : com.ibm.team.foundation.ui.dialogs.RTCDialog
	{
		public PreferenceWindow(DependencyObject parent)
		{
			this.InitializeComponent();
			foundation.ui.wpf.WPFUtil.ParentToWin32Window(parent, this);
            this.Title = resources.JazzScmScciResourcesUtil.MsScciPreferenceDialog_Title;
			this.buttonPanel.PerformActionLabel = resources.JazzScmScciResourcesUtil.OkButton;
			this.buttonPanel.CancelActionLabel = resources.JazzScmScciResourcesUtil.Cancel;
			this.buttonPanel.SetActionHandler(this);
		}

		public override void PerformAction()
		{
			// Saves before the base action runs, so preferences are stored ahead of the dialog's
			// default handling.
			this.msscciPreferenceControl.SavePreferences();
			base.PerformAction();
		}
	}
}
