using System.Collections.Generic;
using System.Windows;
using com.ibm.team.filesystem.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.usercontrols;
using System;
using System.ComponentModel;
using System.Windows.Controls;
using com.ibm.team.scm.ui.dialogs;

namespace com.ibm.team.scm.ui.wizards.loadrepositoryworkspace
{
    /// <summary>
    /// This page is used for confirming the overwrite of the content on the file system
    /// </summary>
    public partial class LoadRepositoryWorkspaceResyncPageFn2 : Page
    {
        /// <summary>
        /// Wizard data shared across pages. This page writes the overwrite choice and the folder
        /// removals into it.
        /// </summary>
        private readonly LoadWizardData data;
        /// <summary>
        /// One view per load problem, all checked at start. The list is bound to the overwrite
        /// list, and every item's PropertyChanged is hooked.
        /// </summary>
        private List<LoadProblemView> probs;   

        public LoadRepositoryWorkspaceResyncPageFn2(LoadWizardData data)
        {
            this.data = data;

            InitializeComponent();
            
            //gets the dependency and converts to LoadProblemView
            probs = getLoadProblems(data.loadProblems);

            // Runs before ItemsSource is bound, so the list first appears fully checked.
            SelectAllProblems();
            OverWriteContent._List.ItemsSource = probs;
            OverWriteContent.OnSelectAll += new EventHandler<EventArgs>(OverWriteContent_OnSelectAll);
            OverWriteContent.OnDeSelectAll += new EventHandler<EventArgs>(OverWriteContent_OnDeSelectAll);

            if (data.AutomaticReload)
                _Button_Back.Visibility = Visibility.Collapsed;

            // The checkbox shows the reverse of PreserveLocalChanges, and its handlers keep the
            // two in step.
            _OverwriteLocal.IsChecked = !data.PreserveLocalChanges;
        }

        /// <summary>
        ///  enables the finish button only while at least one problem is selected
        /// </summary>
        private void OverWriteContent_OnSelectionChanged(object sender, PropertyChangedEventArgs e)
        {
            // Finish is disabled whenever nothing is checked, which includes an empty problem
            // list.
            foreach (LoadProblemView problem in probs)
            {
                if (problem.IsChecked)
                {
                    _Button_Finish.IsEnabled = true;
                    return;
                }
            }
            _Button_Finish.IsEnabled = false;
        }

        /// <summary>
        ///  selects all the Problems displayed
        /// </summary>
        private void OverWriteContent_OnSelectAll(object sender, EventArgs e)
        {
            foreach (LoadProblemView problem in probs)
            {
                problem.IsChecked = true;
            }
            //rebind the grid view.
            OverWriteContent._List.ItemsSource = null;
            OverWriteContent._List.ItemsSource = probs;
        }
        
        /// <summary>
        ///  deselects all the Problems
        /// </summary>
        private void OverWriteContent_OnDeSelectAll(object sender, EventArgs e)
        {
            foreach (LoadProblemView problem in probs)
            {
                problem.IsChecked = false;
            }
            //rebind the grid view
            OverWriteContent._List.ItemsSource = null;
            OverWriteContent._List.ItemsSource = probs;
        }

        /// <summary>
        /// Converts the problems into LoadProblemViews
        /// </summary>
        /// <param name="problems">list of LoadProblems</param>
        /// <returns>converted LoadProblemViews</returns>
        private List<LoadProblemView> getLoadProblems(List<LoadProblem> problems)
        {
            List<LoadProblemView> newProblems = new List<LoadProblemView>();
            if (problems != null)
            {
                foreach (LoadProblem problem in problems)
                {
                    LoadProblemView newPromlemView = new LoadProblemView(problem);
                    newPromlemView.PropertyChanged += new PropertyChangedEventHandler(OverWriteContent_OnSelectionChanged);
                    newProblems.Add(newPromlemView);
                }
            }
            // At this point probs is still null, since the constructor assigns it only after this
            // call returns. The constructor binds the real list afterwards.
            OverWriteContent._List.ItemsSource = probs;
            return newProblems;
        }

        /// <summary>
        ///  Selects the problems created if any. This is the initial selection
        /// </summary>
        private void SelectAllProblems()
        {
            foreach (LoadProblemView problem in probs)
            {
                problem.IsChecked = true;
            }
        }

        #region buttons
        /// <summary>
        /// Event handler for the back button click.
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event data</param>
        private void OnClickBackButton(object sender, RoutedEventArgs e)
        {
            this.NavigationService.GoBack();
        }

        /// <summary>
        /// Event handler for the cancel button click.
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event data</param>
        private void OnClickCancelButton(object sender, RoutedEventArgs e)
        {
            data.OnReturn(this, new WizardReturnEventArgs(WizardResult.Canceled, data));
        }

        /// <summary>
        /// Event handler for the finish button click.
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event data</param>
        private void OnClickFinishButton(object sender, RoutedEventArgs e)
        {
            // Collects the positions of unchecked rows. They are passed to the removal call that
            // matches the load operation.
            List<int> removeFolderList = new List<int>();
            for (int i = 0; i < this.OverWriteContent._List.Items.Count; i++)
            {
                LoadProblemView problems = (LoadProblemView)this.OverWriteContent._List.Items[i];
                if (!problems.IsChecked)
                {
                    removeFolderList.Add(this.OverWriteContent._List.Items.IndexOf(problems));
                }
            }
            if (data.LoadOperation == LoadWizardData.LoadRepoOption.RELOAD_OUT_OF_SYNC)
            {
                data.RemoveFoldersOutOfSync(removeFolderList);
            }
            else
            {
                data.RemoveFolders(removeFolderList);
            }
            data.OnReturn(this, new WizardReturnEventArgs(WizardResult.Finished, data));
            
        }

 
        #endregion

        private void OverwriteLocal_Checked(object sender, RoutedEventArgs e)
        {
            data.PreserveLocalChanges = false;
        }

        private void OverwriteLocal_Unchecked(object sender, RoutedEventArgs e)
        {
            data.PreserveLocalChanges = true;
        }

    }
}
