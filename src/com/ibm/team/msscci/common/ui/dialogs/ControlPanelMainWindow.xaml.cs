/*
 * Sets up the control panel dialog: loads its layout, takes its title from resources and parents
 * it to the caller's window.
 */
using System.Windows;

namespace com.ibm.team.msscci.common.ui.dialogs
{
	public partial class ControlPanelMainWindow : com.ibm.team.foundation.ui.dialogs.RTCDialog
	{
		public ControlPanelMainWindow(DependencyObject parent)
		{
			this.InitializeComponent();
			this.Title = resources.JazzScmScciResourcesUtil.JazzMsscciControlPanelTitle;
			foundation.ui.wpf.WPFUtil.ParentToWin32Window(parent, this);

		}
	}
}
