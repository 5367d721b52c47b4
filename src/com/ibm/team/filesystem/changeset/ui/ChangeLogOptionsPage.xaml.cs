/*
 * Backs an options page for generating a change log: a ChangeLogParms object serves as the page's
 * DataContext, and the handlers below copy control state into it. The CSV checkbox drives most of
 * the page. Checking it pins the grouping combo to components and disables it, turns off child
 * work items, and rewrites the selected output file to a .csv name. Unchecking it restores the
 * saved grouping and the remembered extension. Locations chosen in the browse dialog or rewritten
 * by the CSV toggle pass through UpdateNewLocation, and UpdateWithNewLocation copies the combo's
 * final selection into AreaLocation.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.filesystem.changeset.ui.menu.ChangeLog;
using com.ibm.team.foundation.core.io;

namespace com.ibm.team.filesystem.changeset.ui
{
    public partial class ChangeLogOptionsPage : UserControl
    {
        #region Instance Variables

        /// <summary>
        /// File extensions used to build output names; CSV output always gets the .csv extension,
        /// and other output gets whatever savedExtension holds.
        /// </summary>
        private const String CHANGE_LOG_EXTENSION = ".changelog";
        private const String TEXT_EXTENSION = ".txt";
        private const String CSV_EXTENSION = ".csv";

        /// <summary>
        /// Shared options object; it is also the page's DataContext, and every handler below writes
        /// into it.
        /// </summary>
        private ChangeLogParms parms;

        /// <summary>
        /// Location most recently inserted into SavedAreaLocations by UpdateNewLocation; null until
        /// the first insertion, and it may still name an entry that has since been removed from the
        /// list.
        /// </summary>
        private String newLocation;
        /// <summary>
        /// Non-CSV extension to put back when CSV output is turned off; set from AreaLocation at
        /// construction and from the current selection whenever CSV is turned on.
        /// </summary>
        private String savedExtension;

        #endregion

        #region Constructor

        public ChangeLogOptionsPage()
        {
            // Parms is created before InitializeComponent, so parms is not null when the
            // initial-sync calls below or any handler run.
            Parms = new ChangeLogParms();
            DataContext = Parms;
            
            InitializeComponent();
            
            // Since we allow preference changes from the toolbar and options menu, 
            // we need to call this to initialize the page.
            UpdateRootDepth(CheckBox_OutputInCSV.IsChecked); 
            UpdateSelectedFlow();

            // Handlers are attached only after the initial sync above, so that sync does not
            // rewrite the saved location or the child work item setting. Checked and Unchecked
            // share one handler, which reads IsChecked to tell them apart.
            CheckBox_OutputInCSV.Checked += CheckBox_OutputInCSV_Checked;
            CheckBox_OutputInCSV.Unchecked += CheckBox_OutputInCSV_Checked;

            CheckBox_ChangeSets.Checked += ChildWorkItems_Handler;
            CheckBox_ChangeSets.Unchecked += ChildWorkItems_Handler;

            CheckBox_WorkItems.Checked += ChildWorkItems_Handler;
            CheckBox_WorkItems.Unchecked += ChildWorkItems_Handler;

            UpdateSavedExtension();
        }

        /// <summary>
        /// Picks the extension to restore later. With AreaLocation 'log.txt' it is '.txt'; with
        /// 'log.csv' or no location it falls back to '.changelog', so savedExtension never starts
        /// out as the CSV extension.
        /// </summary>
        private void UpdateSavedExtension()
        {
            if (parms.AreaLocation != null)
            {
                String savedExt = ResilientPath.GetExtension(parms.AreaLocation);
                if (!savedExt.Equals(CSV_EXTENSION))
                {
                    savedExtension = savedExt;
                    return;
                }
            }
            savedExtension = CHANGE_LOG_EXTENSION;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Checks the radio button that matches ShowTargets; any value other than the three named
        /// directions selects Outgoing.
        /// </summary>
        private void UpdateSelectedFlow()
        {
            switch (parms.ShowTargets)
            {
                case ChangeLogParms.FlowDirection.Incoming:
                    RadioButton_Incoming.IsChecked = true;
                    break;
                case ChangeLogParms.FlowDirection.Outgoing:
                    RadioButton_Outgoing.IsChecked = true;
                    break;
                case ChangeLogParms.FlowDirection.Both:
                    RadioButton_Both.IsChecked = true;
                    break;
                default:
                    RadioButton_Outgoing.IsChecked = true;
                    break;
            }
        }

        /// <summary>
        /// With true, forces ReRootDepth to Components and locks the combo; with false or null,
        /// only the combo index is restored from the saved depth and the combo is unlocked. The
        /// combo index is used as the Depth value directly, both here and in the SelectionChanged
        /// handler, so the combo's item order must match the Depth enum.
        /// </summary>
        private void UpdateRootDepth(Boolean? isChecked)
        {
            if (isChecked.HasValue && isChecked.Value)
            {
                parms.ReRootDepth = Depth.Components;
                this.ComboBox_GroupWorkItemsUnder.SelectedIndex = (int)Depth.Components;
                this.ComboBox_GroupWorkItemsUnder.IsEnabled = false;
            }
            else
            {
                // Restore the saved setting.
                this.ComboBox_GroupWorkItemsUnder.SelectedIndex = (int)parms.getSavedReRootDepth();
                this.ComboBox_GroupWorkItemsUnder.IsEnabled = true;
            }
        }

        /// <summary>
        /// Commits the combo's choice to AreaLocation. If the user picked something other than the
        /// entry this page last added, that entry is dropped from the saved list first. For
        /// example, after browsing to 'a.changelog' and then choosing an older 'b.txt',
        /// 'a.changelog' is removed and AreaLocation becomes 'b.txt'.
        /// </summary>
        internal void UpdateWithNewLocation()
        {
            String comboLocation = _Area_Location_Combo.SelectedItem as String;
            if (comboLocation != newLocation)
            {
                parms.SavedAreaLocations.Remove(newLocation);
            }
            parms.AreaLocation = comboLocation;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The setter replaces parms only; DataContext keeps pointing at the object assigned in the
        /// constructor.
        /// </summary>
        public ChangeLogParms Parms
        {
            get { return this.parms; }
            
            set
            {
                this.parms = value;
            }
        }

        #endregion

        #region Event Handling Methods

        /// <summary>
        /// Stores the selected index as a Depth; e.Handled stops the routed event from bubbling
        /// further.
        /// </summary>
        private void ComboBox_GroupWorkItemsUnder_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            parms.ReRootDepth = (Depth)(this.ComboBox_GroupWorkItemsUnder.SelectedIndex);
            e.Handled = true;
        }

        private void _Button_Browse_Click(object sender, RoutedEventArgs e)
        {
            //
            // Create the file dialog to get the name of the generated file.
            //
            System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            saveFileDialog.CreatePrompt = true;
            saveFileDialog.OverwritePrompt = true;
            // The default extension and the filter both follow the CSV checkbox.
            saveFileDialog.DefaultExt = this.CheckBox_OutputInCSV.IsChecked.Value ? CSV_EXTENSION : CHANGE_LOG_EXTENSION;
            saveFileDialog.Filter = this.CheckBox_OutputInCSV.IsChecked.Value ? "CSV (*.csv)|*.csv|All files (*.*)|*.*" :
                                    "Change Log (*.changelog)|*.changelog|All files (*.*)|*.*";
            // Only an OK result changes the saved locations; cancelling leaves them untouched.
            if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                UpdateNewLocation(saveFileDialog.FileName);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Keeps at most one location in the saved list that was added by this page: a new name
        /// replaces the previous one and goes to the front, while a name already in the list is
        /// just selected after the previous addition, unless it is that name, is removed.
        /// </summary>
        internal void UpdateNewLocation(String fileName)
        {
            // With saved list [x, y] and newLocation null, choosing z gives [z, x, y] and
            // newLocation z. Choosing y next removes z and selects y, while newLocation still
            // holds z.
            if (!parms.SavedAreaLocations.Contains(fileName))
            {
                parms.SavedAreaLocations.Remove(newLocation);
                newLocation = fileName;
                parms.SavedAreaLocations.Insert(0, newLocation);
                _Area_Location_Combo.SelectedItem = newLocation;
            }
            else
            {
                if (fileName != newLocation)
                {
                    parms.SavedAreaLocations.Remove(newLocation);
                }
                _Area_Location_Combo.SelectedItem = fileName;
            }
        }

        /// <summary>
        /// Fires for any of the flow radio buttons; the null checks cover calls that arrive before
        /// the named buttons are assigned. If neither Incoming nor Outgoing is checked, Both is
        /// assumed.
        /// </summary>
        private void RadioButton_FlowDirection_Checked(object sender, RoutedEventArgs e)
        {
            if (null != RadioButton_Incoming &&
                RadioButton_Incoming.IsChecked.Value)
            {
                parms.ShowTargets = ChangeLogParms.FlowDirection.Incoming;
            }
            else if (null != RadioButton_Outgoing &&
                    RadioButton_Outgoing.IsChecked.Value)
            {
                parms.ShowTargets = ChangeLogParms.FlowDirection.Outgoing;
            }
            else
            {
                parms.ShowTargets = ChangeLogParms.FlowDirection.Both;
            }
            e.Handled = true;
        }

        private void Expander_AdvancedOptions_Expanded(object sender, RoutedEventArgs e)
        {
            // Scrolls so the newly expanded advanced options come into view.
            ScrollViewer_1.ScrollToBottom();
            e.Handled = true;
        }

        /**
         * If checked, then disable Change Log Organize By and set it to show component as the root.
         * Else, reset the Change Log Organized By.
         */
        private void CheckBox_OutputInCSV_Checked(object sender, RoutedEventArgs e)
        {
            UpdateRootDepth(CheckBox_OutputInCSV.IsChecked);

            // Update the new saved location with the correct file extension.
            if (CheckBox_OutputInCSV.IsChecked.HasValue)
            {
                UpdateSavedAreaLocations();
            }

            // Runs after the rename, so child work items are either turned off for CSV or
            // re-derived from the two type checkboxes.
            CheckUncheck_ChildWorkItems_CheckBox();

            e.Handled = true;
        }

        /// <summary>
        /// Swaps the extension of the selected location. With 'logs\week.txt' selected, turning CSV
        /// on saves '.txt' and selects 'logs\week.csv'; turning it off again yields
        /// 'logs\week.txt'. The result goes through UpdateNewLocation, so a new name replaces the
        /// page's previous addition in the saved list. Nothing happens when no location is
        /// selected.
        /// </summary>
        private void UpdateSavedAreaLocations()
        {
            String savedLocation = _Area_Location_Combo.SelectedItem as String;
            if (!String.IsNullOrEmpty(savedLocation))
            {
                String savedFileName = ResilientPath.Combine(ResilientPath.GetDirectoryName(savedLocation),
                    ResilientPath.GetFileNameWithoutExtension(savedLocation));
                String newFileName = null;
                if (CheckBox_OutputInCSV.IsChecked.Value)
                {
                    savedExtension = ResilientPath.GetExtension(savedLocation);
                    newFileName = savedFileName + CSV_EXTENSION;
                }
                else
                {
                    newFileName = savedFileName + savedExtension;
                }
                UpdateNewLocation(newFileName);
            }
        }

        /// <summary>
        /// Re-evaluates the child work item checkbox whenever the change set or work item checkbox
        /// toggles.
        /// </summary>
        private void ChildWorkItems_Handler(object sender, RoutedEventArgs e)
        {
            CheckUncheck_ChildWorkItems_CheckBox();
        }

        /**
        * CheckBox_ShowChildWorkItems should always be disabled when CheckBox_OutputInCSV is checked.
        * Reset the CheckBox_ShowChildWorkItems when CheckBox_OutputInCSV is unchecked.
        */
        private void CheckUncheck_ChildWorkItems_CheckBox()
        {
            // Outside CSV mode, the option is available only when both work items and change sets
            // are included. ShowChildWorkItems is set to match that availability, so re-enabling
            // the box also turns the option on.
            if (CheckBox_OutputInCSV.IsChecked.Value)
            {
                this.CheckBox_ShowChildWorkItems.IsEnabled = false;
                this.CheckBox_ShowChildWorkItems.IsChecked = parms.ShowChildWorkItems = false; // uncheck child workItems checkbox
            }
            else
            {
                this.CheckBox_ShowChildWorkItems.IsEnabled =
                    (this.CheckBox_WorkItems.IsChecked.Value && this.CheckBox_ChangeSets.IsChecked.Value) ? true : false;
                parms.ShowChildWorkItems = this.CheckBox_ShowChildWorkItems.IsEnabled;
            }
        }
        
        #endregion
    }
    
}
