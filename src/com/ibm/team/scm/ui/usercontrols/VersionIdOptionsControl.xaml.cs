/*
 * Copies four version-identifier display flags between the VersionIdentifierOptions property and
 * four checkboxes. The property must be assigned before InitializeOptions or UpdateSource, because
 * both dereference it directly.
 */
using System.Windows.Controls;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.events;

namespace com.ibm.team.scm.ui.usercontrols
{
    /// <summary>
    /// Interaction logic for VersionIdOptionsControl.xaml
    /// </summary>
    public partial class VersionIdOptionsControl : UserControl
    {
        public IVersionIdentifierOptions VersionIdentifierOptions { get; set; }

        public VersionIdOptionsControl()
        {
            InitializeComponent();
        }

        public void InitializeOptions()
        {
            this.Checkbox_FileHistory.IsChecked = VersionIdentifierOptions.ShowVersionInHistory;
            this.Checkbox_IntermediateHistory.IsChecked = VersionIdentifierOptions.ShowVersionInIntermediateHistory;
            this.Checkbox_RepositoryBrowser.IsChecked = VersionIdentifierOptions.ShowVersionInRepositoryBrowser;
            this.Checkbox_LongVersionIds.IsChecked = VersionIdentifierOptions.ShowFullVersionId;
        }

        public bool UpdateSource()
        {
            // An unchecked or indeterminate checkbox saves false.
            VersionIdentifierOptions.ShowVersionInHistory = Checkbox_FileHistory.IsChecked ?? false;
            VersionIdentifierOptions.ShowVersionInIntermediateHistory = Checkbox_IntermediateHistory.IsChecked ?? false;
            VersionIdentifierOptions.ShowVersionInRepositoryBrowser = Checkbox_RepositoryBrowser.IsChecked ?? false;
            VersionIdentifierOptions.ShowFullVersionId = Checkbox_LongVersionIds.IsChecked ?? false;

            // Raised only after all four flags are written, so listeners read the new values.
            RaiseVersionPreferencesChangedEvent();

            return true;
        }

        private void RaiseVersionPreferencesChangedEvent()
        {
            // Notifies through the shared mediator with this control as sender and null event
            // args.
            ScmEventMediator.DefaultInstance.OnVersionIdPreferencesChangedEvent(this, null);
        }
    }
}
