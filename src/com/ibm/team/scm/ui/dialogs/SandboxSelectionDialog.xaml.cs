/*
 * Lets the user pick a sandbox folder from the given path and its ancestors. The combo box is
 * filled once, in the constructor. The chosen entry is copied to SelectedSandbox when the action
 * runs.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.core.io;

namespace com.ibm.team.scm.ui.dialogs
{
    public partial class SandboxSelectionDialog : RTCDialog
    {
        public string SelectedSandbox { get; private set; }

        public SandboxSelectionDialog(string sandbox)
        {
            InitializeComponent();
            this.ButtonPanel.SetActionHandler(this);
            this.AncestorComboBox.Items.Add(sandbox);
            // Walks up the path, one GetDirectoryName call at a time, until it returns null. Any
            // parent that the list already contains, as judged by ResilientPath.Contains, is
            // skipped, so no entry appears twice.
            while ((sandbox = ResilientPath.GetDirectoryName(sandbox)) != null)
            {
                if (!ResilientPath.Contains(this.AncestorComboBox.Items, sandbox))
                {
                    this.AncestorComboBox.Items.Add(sandbox);
                }
            }
        }

        public override void PerformAction()
        {
            // SelectedSandbox is set before the base action runs, so it is in place when the
            // dialog completes.
            this.SelectedSandbox = this.AncestorComboBox.SelectedItem.ToString();
            base.PerformAction();
        }
    }
}
