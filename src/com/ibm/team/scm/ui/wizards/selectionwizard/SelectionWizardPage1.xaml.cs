/*
 * Implements the first page of a selection wizard, where radio buttons pick a source kind and the
 * choice is stored as flags on the SelectionWizardData held by the controller. If that data
 * carries a contributed control, the page inserts it, keeps it disabled until its own radio button
 * is checked and, for a FlowTargetList, lets its item count decide whether Finish is enabled.
 * Finish hands the data to the controller's before-operation step through an OperationRunner with
 * a hidden progress viewer.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using System.Windows.Forms;
using com.ibm.team.process.common;
using com.ibm.team.process.client;
using com.ibm.team.repository.client;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.scm.ui.usercontrols;


namespace com.ibm.team.scm.ui.wizards.selectionwizard
{
    /// <summary>
    /// Interaction logic for SelectionWizardPage1.xaml
    /// </summary>
    public partial class SelectionWizard_Page1 : RTCPage
    {
        SelectionWizardData data;
        bool contributionReady;

        public SelectionWizard_Page1(SelectionWizardController controller)
        {
            this.Controller = controller;

            // The page writes its selection flags into this shared wizard data object, and
            // DataContext binds the XAML to the same object.
            data = Controller.WizardData as SelectionWizardData;

            DataContext = data;

            contributionReady = false;

            // The named controls used below (ButtonPanel, TopStackPanel and the radio buttons)
            // exist only after InitializeComponent has built them from XAML.
            InitializeComponent();

            ButtonPanel.SetNavigationHandler(this);

            TopStackPanel.PanelSummary = data.summary_page_1;

            if ((null != data) && (!String.IsNullOrEmpty(data.title)))
            {
                // set the dialog title based on the operation
                this.WindowTitle = data.title;
            }

            if (true == data.hasContribution)
            {
                UserContribution.Children.Add(data.userContribution);

                // set the radio button text
                RadioButton_Contributed.Content = data.radio_button_text;

                // default selection is true, deselect it
                UserContribution.IsEnabled = false;

                // Only a FlowTargetList contribution gets the collection hook, so other
                // contribution types never change the Finish button through item changes.
                FlowTargetList ftl = data.userContribution as FlowTargetList;
                if (null != ftl)
                {
                    ((INotifyCollectionChanged)ftl._ListBox_FlowTargets.Items).CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(SelectionWizard_Page1_CollectionChanged);
                }

            }
            else
            {
                // no contribution, hide the radio button
                RadioButton_Contributed.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        void SelectionWizard_Page1_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            System.Windows.Controls.ItemCollection ic = sender as ItemCollection;
            // Finish is enabled only while the list holds at least one item. For example, removing
            // the last target brings Count to 0 and disables Finish.
            ButtonPanel.EnableFinishButton = contributionReady = (null != ic) && (ic.Count > 0);
        }

        private void OnSourceSelection(object sender, RoutedEventArgs e)
        {
            // Radio button Checked handlers can fire while the XAML is still loading, before named
            // fields are assigned, which is why these controls are null-checked.
            if (null != ButtonPanel)
            {
                // Every selection starts with Next enabled and Finish disabled, and only the
                // contributed branch reverses this.
                ButtonPanel.EnableNextButton = true;
                ButtonPanel.EnableFinishButton = false;
            }
            
            if (true == RadioButton_ComponentBaseline.IsChecked)
            {
                data.SelectBaselineAsSource = true;
                data.SelectBaselineSetAsSource = false;
                data.SelectContributedAsSource = false;
            }
            else if (true == RadioButton_ComponentFromSnapshot.IsChecked)
            {
                data.SelectBaselineAsSource = false;
                data.SelectBaselineSetAsSource = true;
                data.SelectContributedAsSource = false;
            }
            else if (true == RadioButton_ComponentFromWorkspaceStream.IsChecked)
            {
                // A workspace or stream source is represented by all three flags being false.
                data.SelectBaselineAsSource = false;
                data.SelectBaselineSetAsSource = false;
                data.SelectContributedAsSource = false;
            }
            else if (null != RadioButton_Contributed)
            {
                if (true == RadioButton_Contributed.IsChecked)
                {
                    UserContribution.IsEnabled = true;
                    data.SelectBaselineAsSource = false;
                    data.SelectBaselineSetAsSource = false;
                    data.SelectContributedAsSource = true;

                    if (null != ButtonPanel)
                    {
                        // A contributed source finishes from this page, so Next is turned off and
                        // Finish follows the list count. For example, two flow targets enable
                        // Finish and none disable it.
                        ButtonPanel.EnableNextButton = false;

                        FlowTargetList ftl = data.userContribution as FlowTargetList;
                        if ((null != ftl) && (null != ftl._ListBox_FlowTargets) && (null != ftl._ListBox_FlowTargets.Items))
                        {
                            ButtonPanel.EnableFinishButton = (0 < ftl._ListBox_FlowTargets.Items.Count);
                        }
                    }
                }
            }

            // Picking any other radio button disables the contributed control again, so it is
            // editable only while its own button is checked.
            if ( (true == data.hasContribution) && (null != RadioButton_Contributed) )
            {
                if (false == RadioButton_Contributed.IsChecked)
                {
                    // default selection is true, deselect it
                    UserContribution.IsEnabled = false;
                }
            }
        }

        public override void Finish()
        {
            OperationRunner<SelectionWizardData, bool> runner = new OperationRunner<SelectionWizardData, bool>(new HiddenProgressViewer());
            // The cast relies on the page having been built with a SelectionWizardController.
            // RunBeforeOperationCompleted is the callback the runner invokes after
            // RunBeforeOperation has processed the data.
            runner.Run(((SelectionWizardController)Controller).RunBeforeOperation, data, ((SelectionWizardController)Controller).RunBeforeOperationCompleted);
        }

        
    }
}
