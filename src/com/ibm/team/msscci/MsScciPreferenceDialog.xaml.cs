/*
 * Modal preferences dialog that sets localized title and button labels, starts at its minimum size
 * and routes the button panel to itself. OK saves the embedded preference control before the base
 * action runs.
 */
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.msscci.resources;

namespace com.ibm.team.msscci
{
	/// <summary>
	/// Interaction logic for MsScciPreferenceDialog.xaml
	/// </summary>
	public partial class MsScciPreferenceDialog : RTCDialog
	{
		public MsScciPreferenceDialog()
		{
			InitializeComponent();
			this.Title = JazzScmScciResourcesUtil.MsScciPreferenceDialog_Title;
			this.Height = MinHeight;
			this.Width = MinWidth;
			buttonPanel.PerformActionLabel = JazzScmScciResourcesUtil.OkButton;
			buttonPanel.CancelActionLabel = JazzScmScciResourcesUtil.Cancel;
			buttonPanel.SetActionHandler(this);
		}

		public override void PerformAction()
		{
			msscciPreferenceControl.SavePreferences();
			base.PerformAction();
		}
	}
}
