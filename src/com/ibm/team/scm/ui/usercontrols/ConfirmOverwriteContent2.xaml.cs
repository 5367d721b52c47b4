/*
 * Raises the Select All and Deselect All button clicks as events, so a host can mark or clear all
 * of its own entries; the control itself keeps no selection state.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace com.ibm.team.scm.ui.usercontrols
{
	/// <summary>
	/// Interaction logic for ConfirmOverwriteContent2.xaml
	/// </summary>
	public partial class ConfirmOverwriteContent2 : UserControl
	{

        public event EventHandler<EventArgs> OnSelectAll;
        public event EventHandler<EventArgs> OnDeSelectAll;

		public ConfirmOverwriteContent2()
		{
			this.InitializeComponent();
		}

        private void OnClickDeselectAllButton(object sender, RoutedEventArgs e)
        {
            // The null check skips raising the event when nobody has subscribed, and the original
            // button sender is passed on.
            if (this.OnDeSelectAll != null)
            {
                this.OnDeSelectAll(sender, e);
            }
        }

        private void OnClickSelectAllButton(object sender, RoutedEventArgs e)
        {
            
            if (this.OnSelectAll != null)
            {
                this.OnSelectAll(sender, e);
            }

        }
	}
}
