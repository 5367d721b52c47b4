/*
 * Shows a small dialog for entering a build tag, filled in beforehand with any existing tags. OK
 * can be pressed only while the trimmed text is non-empty, and GetTag returns that trimmed text.
 */
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.ui.wpf;

namespace com.ibm.team.build.ui
{
	/// <summary>
	/// Interaction logic for SelectBuildTag.xaml
	/// </summary>
	public partial class SelectBuildTag : Window
	{
		public SelectBuildTag(DependencyObject parent, string existingTags)
		{
			InitializeComponent();
			WPFUtil.ParentToWin32Window(parent, this);

		    // OK starts disabled, and the TextChanged handler decides its state from then on.
		    okButton.IsEnabled = false;
			//Load Existing Tags
			if (null != existingTags && !(existingTags.Equals(string.Empty)) && (null != tagText.Text))
			{
			    tagText.Text = existingTags;
			}
		}

		private void OnOk(object sender, RoutedEventArgs e)
		{
			DialogResult = true;
		}

		public string GetTag()
		{
		    if (tagText.Text == null) return null;
		    return tagText.Text.Trim();
		}

        private void TagText_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Whitespace-only input counts as empty; for example, "  " keeps OK disabled.
            if(tagText.Text != null && ! string.IsNullOrEmpty(tagText.Text.Trim()))
            {
                okButton.IsEnabled = true;
            }
            else
            {
                okButton.IsEnabled = false;
            }
        }

        
	}
}
