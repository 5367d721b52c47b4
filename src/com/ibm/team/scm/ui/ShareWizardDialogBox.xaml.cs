namespace com.ibm.team.scm.ui
{
	/// <summary>
	/// Interaction logic for ShareWizardDialog.xaml
	/// </summary>
	public partial class NavigationWindow : System.Windows.Navigation.NavigationWindow
	{
		/// <summary>
		/// Empty; WizardDialogBox calls InitializeComponent itself.
		/// </summary>
		public NavigationWindow()
		{
		}
	}
}
