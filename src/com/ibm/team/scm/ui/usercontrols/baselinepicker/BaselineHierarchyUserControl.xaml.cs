/*
 * Wraps the baseline tree view with a label taken from the resource strings and forwards fetch and
 * clear requests to it unchanged, so clearing before each fetch is still the caller's job.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.usercontrols.baselinepicker
{
    /// <summary>
    /// Interaction logic for BaselineHierarchyUserControl.xaml
    /// </summary>
    public partial class BaselineHierarchyUserControl : UserControl
    {
        public BaselineHierarchyUserControl()
        {
            InitializeComponent();

            MessageLabel.Content = SCMUILibraryResources.BaselinePicker_HierarchyToReplaceLabel;
        }

        public void FetchBaselineHierarchy(String repositoryUrl, String baselineId)
        {
            baselineTree.FetchBaselineHierarchy(repositoryUrl, baselineId);
        }

        public void ClearResultSection()
        {
            baselineTree.ClearResultSection();
        }
    }
}
