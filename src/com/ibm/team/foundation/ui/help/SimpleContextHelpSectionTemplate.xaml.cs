using System.Windows.Controls;

namespace com.ibm.team.foundation.ui.help
{
    /// <summary>
    /// Simple template for creating seperate UserControls for a section of content.
    /// </summary>
    public partial class SimpleContextHelpSectionTemplate : UserControl
    {

        /// <summary>
        /// Default constructor
        /// </summary>
        public SimpleContextHelpSectionTemplate()
        {
            // The XAML bindings resolve SectionHeaderText and SectionText against the item the
            // ItemsControl supplies as DataContext.
            InitializeComponent();
        }

    }
}
