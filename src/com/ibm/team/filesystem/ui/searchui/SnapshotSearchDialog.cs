/*
 * Wraps an embedded SearchControl in a modal dialog whose public properties pass straight through
 * to the control's prefix, owning object, stream flag, repository and name. The dialog closes with
 * DialogResult true when the control raises OnSearchCompleted, and callers read those properties
 * afterwards.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.repository.common;

namespace com.ibm.team.filesystem.ui.searchui
{
    public partial class SnapshotSearchDialog
    {
        public string PrefixToSearch
        {
            get { return SearchControl.PrefixToSearch; }
        }

        public string OwningRepoObject
        {
            get { return SearchControl.OwningRepoObject; }
        }

        public bool IsOwningRepoObjectStream
        {
            get { return SearchControl.IsOwningRepoObjectStream; }
        }

        public ITeamRepository SearchRepository
        {
            get { return SearchControl.SearchRepository; }
        }

        public string OwningRepoObjectName
        {
            get { return SearchControl.OwningRepoObjectName; }
        }

        public SnapshotSearchDialog(DependencyObject parent)
        {
            InitializeComponent();
            WPFUtil.ParentToWin32Window(parent, this);

            // Subscribed after InitializeComponent, which creates SearchControl.
            SearchControl.OnSearchCompleted += SearchControl_OnSearchCompleted;
        }

        private void SearchControl_OnSearchCompleted(object sender, EventArgs e)
        {
            DialogResult = true;
        }
    }
}
