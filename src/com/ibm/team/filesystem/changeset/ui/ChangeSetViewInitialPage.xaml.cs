namespace com.ibm.team.filesystem.changeset.ui
{
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Diagnostics.CodeAnalysis;


	/// <summary>
	/// Interaction logic for ChangeSet Explorer intial page
	/// </summary>
    public partial class ChangeSetViewInitialPage : UserControl
    {
        /// <summary>
        /// Kept for the page's owner; the message shown does not depend on it.
        /// </summary>
        private readonly ChangeSetExplorerView changeSetView;

        /// <summary>
        /// Constructor, initializes the component and sets the parent view
        /// </summary>
        /// <param name="changeSetView"></param>
        /// <param name="msg"></param>
        public ChangeSetViewInitialPage(ChangeSetExplorerView changeSetView, string msg)
        {
            // Stored before InitializeComponent so the view reference exists while the page loads.
            this.changeSetView = changeSetView;
            this.InitializeComponent();
            this.SetMessage(msg);
        }

        /// <summary>
        /// Method to set custom message, to be displayed in the initial page
        /// </summary>
        /// <param name="msg"></param>
        public void SetMessage(string msg)
        {          
            // Replaces rather than appends, so repeated calls show only the latest message.
            this.changeSetViewMessage.Inlines.Clear();
            var run = new Run(msg);
			this.changeSetViewMessage.Inlines.Add(run);
		}
    }
}
