/*
 * A wizard page for finding one component. The user picks a repository and logs in if needed, then
 * searches components by name and narrows the results by owner. The constructor fills the
 * repository and owner combos. The search button starts FillInComponents on a non-blocking
 * OperationRunner. FillInComponents fetches every component, keeps the name matches and resolves
 * owner display names into the processAreaOwners and userOwners fields. SearchCompleted turns the
 * result into list entries in data.ComponentSearchResultsForBaseline and keeps the raw components
 * in unfilteredComponents, so that changing the owner combo can rebuild the list through
 * FilterExistingComponents without searching again. Selecting a list entry stores it in
 * data.SelectedComponentForBaseline and enables Next.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Linq;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.itemssources;
using com.ibm.team.process.common;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.process.ui.dialogs;
using com.ibm.team.process.ui.dialogs.processareapicker;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.client;
using com.ibm.team.scm.ui.util;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.repository;
using com.ibm.team.scm.rich.rest.dto;


namespace com.ibm.team.scm.ui.wizards.selectionwizard
{
    /// <summary>
    /// Interaction logic for SelectionWizard_Page2_1.xaml
    /// component search criteria.
    /// </summary>
    public partial class SelectionWizard_Page2_1 : RTCPage
    {
        /// <summary>
        /// Wizard state shared with the controller. It is the DataContext, so the owner entries and
        /// search results added to its collections show up in the bound controls, and the chosen
        /// component is written back here.
        /// </summary>
        private SelectionWizardData data;
        /// <summary>
        /// Owner names for project and team areas from the last search, replaced in
        /// FillInComponents and read by SearchCompleted and FilterExistingComponents.
        /// </summary>
        private List<ComponentOwnerWorkingCopy> processAreaOwners = new List<ComponentOwnerWorkingCopy>();
        /// <summary>
        /// Owner names for contributors from the last search, replaced and read the same way as
        /// processAreaOwners.
        /// </summary>
        private List<ComponentOwnerWorkingCopy> userOwners = new List<ComponentOwnerWorkingCopy>();
        /// <summary>
        /// Owner entry last chosen in the owner combo; while it is null, FilterExistingComponents
        /// leaves the list as it is.
        /// </summary>
        private OwnerData selectedOwner;
        /// <summary>
        /// Raw components of the last completed search, so an owner change can rebuild the visible
        /// list without another fetch.
        /// </summary>
        private List<ScmComponent> unfilteredComponents = new List<ScmComponent>();
        /// <summary>
        /// Runner of the most recent search; each search replaces it, so CancelSearch only reaches
        /// the newest one.
        /// </summary>
        private OperationRunner<ComponentSearchCriteria, List<ScmComponent>> runner;

        public SelectionWizard_Page2_1(SelectionWizardController controller)
        {
            // WizardData must be a SelectionWizardData; every later step dereferences data without
            // a null check.
            Controller = controller;
            data = Controller.WizardData as SelectionWizardData;
            this.InitializeComponent();
            // Login starts disabled and is enabled only when a selected repository is not logged
            // in and has no error state.
            LoginButton.IsEnabled = false;
            this.DataContext = data;
            this.ButtonPanel.SetNavigationHandler(this);

            // Sorting the view by Name keeps results alphabetical whatever order SearchCompleted
            // or FilterExistingComponents adds them in.
            SortDescription s = new SortDescription("Name", ListSortDirection.Ascending);
            ListBox_Components.Items.SortDescriptions.Add(s);
            // Drops results left from an earlier visit to this page before any new search.
            data.ComponentSearchResultsForBaseline.Clear();

            // Preselects the repository the wizard was opened with.
            InitRepositoryCombo(data.Repository.ConnectionInfo.RepositoryURI);
            InitOwnersCombo();
        }

        /// <summary>
        /// Rebuilds the repository combo from every repository the client knows. It selects the
        /// entry whose URI equals url, falls back to the first entry, and then appends the "new"
        /// entry last. Finally it points data.RepositoryForSelectedComponent at the selected URI.
        /// Because the "new" entry is added after the fallback, it is never chosen by default.
        /// </summary>
        private void InitRepositoryCombo(string url)
        {
            SearchRepository.Items.Clear();

            ITeamRepository[] teamrepo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories();
            if (teamrepo != null)
            {
                foreach (ITeamRepository repo in teamrepo)
                {
                    ComboBoxItem addItem = new ComboBoxItem();
                    addItem.Content = repo.ConnectionInfo.RepositoryURI;
                    SearchRepository.Items.Add(addItem);
                    // Plain string Equals, so the URI must match exactly, including case.
                    if(url.Equals(addItem.Content as string))
                    {
                        SearchRepository.SelectedItem = addItem;
                    }
                }
            }
            // Covers a url that matches no listed repository, such as a connection that has since
            // been removed.
            if(SearchRepository.SelectedItem == null)
            {
                SearchRepository.SelectedItem = SearchRepository.Items[0];
            }

            // Choosing this entry is caught in OnRepositorySelectionChanged, which opens the
            // new-connection flow and then rebuilds the combo.
            ComboBoxItem newItem = new ComboBoxItem();
            newItem.Content = SCMUILibraryResources.NEW_DROPDOWN;
            SearchRepository.Items.Add(newItem);

            // The page points at the repository whose URI ends up selected.
            data.RepositoryForSelectedComponent = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository((SearchRepository.SelectedItem as ComboBoxItem).Content as string);
        }

        private void OnRepositorySelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing the combo in InitRepositoryCombo raises this handler with no selection, so
            // the early return keeps that rebuild from being treated as a choice.
            if(SearchRepository.SelectedItem == null)
            {
                return;
            }
            string selectedText = (SearchRepository.SelectedItem as ComboBoxItem).Content as string;
            // For the "new" entry, a connection is created. If it ends up logged in, the combo is
            // rebuilt around its URI. Otherwise it is rebuilt around the previously selected item
            // taken from RemovedItems[0], so the "new" entry never stays selected.
            if (selectedText != null && selectedText.Equals(SCMUILibraryResources.NEW_DROPDOWN))
            {
                ITeamRepository repo = RepositoryConnectionUtils.CreateNewRepositoryConnection(Parent);
                if (repo != null && repo.ConnectionInfo.RepositoryURI != null && repo.State == TeamRepositoryState.LOGGED_IN)
                {
                    InitRepositoryCombo(repo.ConnectionInfo.RepositoryURI);
                }
                else
                {
                    InitRepositoryCombo((e.RemovedItems[0] as ComboBoxItem).Content as string);
                }
            }
            else
            {
                // This branch only ever enables login. The button is turned off again by
                // LoginButton_Click after a successful login.
                data.RepositoryForSelectedComponent = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(selectedText);
                if (data.RepositoryForSelectedComponent != null && data.RepositoryForSelectedComponent.State != TeamRepositoryState.LOGGED_IN
                    && data.RepositoryForSelectedComponent.ErrorState == TeamRepositoryErrorState.NO_ERROR)
                {
                    LoginButton.IsEnabled = true;
                }
            }
        }

        private void LoginButton_Click(object sender, RoutedEventArgs e)
        {
            if(SearchRepository.SelectedItem == null)
            {
                return;
            }
            // The URI text of the selected entry is what ValidateRepositoryConnection logs in to,
            // while a status viewer shows the login message.
            string selection = (SearchRepository.SelectedItem as ComboBoxItem).Content as string;
            IProgressViewer progressViewer = ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(this, SCMUILibraryResources.LOGGING_IN);
            ITeamRepository repo = RepositoryConnectionUtils.ValidateRepositoryConnection(this, selection, progressViewer);
            // The owner combo is disabled after the attempt and re-enabled only when the
            // repository reports LOGGED_IN. On failure, login stays enabled for another try.
            Component_Owners.IsEnabled = false;
            if (repo != null && repo.State == TeamRepositoryState.LOGGED_IN)
            {
                LoginButton.IsEnabled = false;
                TextBox_SearchString.Focus();
                Component_Owners.IsEnabled = true;
            }
        }

        private void OwnedByComboSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Opening a picker only happens while the selected repository is logged in; otherwise
            // the choice is stored and filtered as is.
            ComboBox_ComponentOwnerItem item = Component_Owners.SelectedItem as ComboBox_ComponentOwnerItem;
            if (item != null)
            {
                OwnerData owner = item.Handle;
                if (owner != null)
                {
                    if (data.RepositoryForSelectedComponent != null && data.RepositoryForSelectedComponent.State == TeamRepositoryState.LOGGED_IN)
                    {
                        //open up appropriate dialog to pick project area or user
                        if (owner.IsOtherUser)
                        {
                            // Both pickers rebuild data.Owners and set SelectedIndex to 0, which
                            // raises this handler again for the new first entry before this call
                            // continues.
                            List<ContributorWorkingCopy> contribs = GetContributors(data.RepositoryForSelectedComponent);
                            FillUserList(contribs);
                        }
                        else if (owner.IsTeamPaArea)
                        {
                            GetTeamProjectArea(data.RepositoryForSelectedComponent);
                        }

                    }
                }

                // The selection is read again because the picker may have replaced it.
                // selectedOwner therefore becomes the entry actually selected now, not the "other"
                // entry that opened the dialog.
                ComboBox_ComponentOwnerItem toggleItem = Component_Owners.SelectedItem as ComboBox_ComponentOwnerItem;
                if (toggleItem != null)
                {
                    selectedOwner = toggleItem.Handle;
                }

                // Rebuilds the visible results from the last search for the chosen owner.
                FilterExistingComponents(); 
            }
        }

        private void InitOwnersCombo()
        {
            // Resets the owner combo to just the fixed choices.
            data.Owners.Clear();
            AddUserSelections();
        }

        private void AddUserSelections()
        {
            // The fixed choices are always appended in this order. The pickers add their chosen
            // owners before calling this, so a picked owner ends up at index 0.
            data.Owners.Add(new ComboBox_ComponentOwnerItem(OwnerData.AnyUser));
            data.Owners.Add(new ComboBox_ComponentOwnerItem(OwnerData.CurrentUserNode));
            data.Owners.Add(new ComboBox_ComponentOwnerItem(OwnerData.OtherUserNode));
            data.Owners.Add(new ComboBox_ComponentOwnerItem(OwnerData.OtherTeamPaArea));
        }

        /**
         * Gets the object id of the currently logged in user.
         */
        public string GetCurrentUserItemId()
        {
            // Looks up the logged-in contributor of RepositoryForSelectedComponent and returns
            // null when the lookup gives none. FilterExistingComponents relies on this for the
            // current-user entry.
            Contributor userContrib = TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(data.RepositoryForSelectedComponent);

            if (userContrib != null)
            {
                return userContrib.ItemId;
            }

            return null;
        }

        public string GetCurrentUserName()
        {
            // Same lookup as GetCurrentUserItemId, returning the contributor's Name instead of its
            // item id.
            Contributor userContrib = TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(data.RepositoryForSelectedComponent);

            if (userContrib != null)
            {
                return userContrib.Name;
            }

            return null;
        }

        /*
         * Goes to the contributor selection dialog box, retrieves the 
         * results
         */
        private List<ContributorWorkingCopy> GetContributors(ITeamRepository repository)
        {
            // Shows the contributor picker modally against the given repository and returns the
            // picked contributors only when the dialog is accepted.
            ContributorSelectionDialog contributorDlg = new ContributorSelectionDialog(this, repository, false, SCMUILibraryResources.SelectUsers,
                SCMUILibraryResources.SelectUsersForSearch, "");
            WPFUtil.ShowModalDialog(contributorDlg);
            // GetValueOrDefault() is false for both a null and a false result, so only an accepted
            // dialog returns contributors. Any other outcome returns null, which FillUserList
            // treats as no change.
            if (contributorDlg.DialogResult.GetValueOrDefault() && contributorDlg.DialogResult.HasValue)
            {
                return contributorDlg.GetSelectedContributors();
            }
            return null;
        }

        /**
         * Goes to the project area picker dialog box and retrieves the results.
         */
        private void GetTeamProjectArea(ITeamRepository repository)
        {
            // Shows the process area picker modally. On accept, it replaces the owner entries with
            // the picked project area and/or team area, followed by the fixed choices.
            ProcessAreaPickerDialog dlg = new ProcessAreaPickerDialog(this, repository, true);
            WPFUtil.ShowModalDialog(dlg);

            if (dlg.DialogResult.GetValueOrDefault() && dlg.DialogResult.HasValue)
            {
                data.Owners.Clear();

                if (dlg.SelectedProjectArea != null)
                {
                    // For areas, the item id fills both the id argument and the third argument,
                    // whereas contributors pass their UserId there. Worked case: picking a project
                    // area and a team area gives [project, team, any, current, other user, other
                    // area], so index 0 is the project area.
                    data.Owners.Add(new ComboBox_ComponentOwnerItem(new OwnerData(dlg.SelectedProjectArea.DTO.ItemId, dlg.SelectedProjectArea.DTO.Name, 
                        dlg.SelectedProjectArea.DTO.ItemId, OwnerType.PROJECT_AREA)));
                }

                if (dlg.SelectedTeamArea != null)
                {
                    data.Owners.Add(new ComboBox_ComponentOwnerItem(new OwnerData(dlg.SelectedTeamArea.ItemId, dlg.SelectedTeamArea.Name, 
                        dlg.SelectedTeamArea.ItemId, OwnerType.TEAM_AREA)));
                }

                AddUserSelections();
            }

            // This also runs when the dialog is cancelled, moving the combo off the "other area"
            // entry to whatever is first, which raises the selection handler again.
            Component_Owners.SelectedIndex = 0;
        }

        /*
         * Build the contributors selected and add it to the combo dropdown
         */
        private void FillUserList(List<ContributorWorkingCopy> contribList)
        {
            // A null or empty list, from a cancelled or empty picker, leaves the owner entries
            // untouched.
            if (contribList != null && contribList.Count > 0)
            {
                data.Owners.Clear();
                foreach (ContributorWorkingCopy contrib in contribList)
                {
                    // Each picked contributor becomes one owner entry typed CONTRIBUTOR, keeping
                    // its item id for filtering and its name for display.
                    data.Owners.Add(new ComboBox_ComponentOwnerItem(new OwnerData(contrib.ItemId, contrib.Name, contrib.UserId, OwnerType.CONTRIBUTOR)));
                }
                AddUserSelections();
            }

            // Reselects the first entry either way. After a pick, that entry is the first
            // contributor chosen.
            Component_Owners.SelectedIndex = 0;
        }

        private void OnSelectComponent(object sender, SelectionChangedEventArgs e)
        {
            // Clearing the bound results on a new search or filter removes the selection, so this
            // also runs with null and turns Next off again.
            data.SelectedComponentForBaseline = ListBox_Components.SelectedItem as ListBox_ComponentWithOwnerItem;
            if (data.SelectedComponentForBaseline != null)
            {
                this.ButtonPanel.EnableNextButton = true;
            }
            else
            {
                this.ButtonPanel.EnableNextButton = false;
            }
        }

        private void OnSearchCriteriaChanged(object sender, TextChangedEventArgs e)
        {
            // Only empty text disables search. Whitespace-only text still enables it, and
            // PerformSearch trims it to an empty name filter.
            if (!String.IsNullOrEmpty(TextBox_SearchString.Text))
            {
                this.Button_Search.IsEnabled = true;
            }
            else
            {
                this.Button_Search.IsEnabled = false;
            }
            // Any edit cancels a running search. Its SearchCompleted then sees isCancelled and
            // returns without filling the list.
            CancelSearch();
        }

        public void CancelSearch()
        {
            // Only the latest runner is cancelled. Any exception from Cancel is traced at Info
            // level and swallowed, so typing never raises an error.
            if (runner != null)
            {
                try
                {
                    runner.Cancel();
                }
                catch (Exception exc)
                {
                    RTCTrace.Msg(TraceLevel.Info, "Error canceling component search " + exc);
                }
            }
        }

        private void OnSearchComponentsClicked(object sender, RoutedEventArgs e)
        {
            PerformSearch();
        }

        private void PerformSearch()
        {
            // Trimmed text becomes the name filter; GetComponentsICareAbout later appends a
            // wildcard to it.
            string searchCriteria = TextBox_SearchString.Text.Trim();

            // Results are cleared before the state check, so the list is empty even when no search
            // starts.
            data.ComponentSearchResultsForBaseline.Clear();

            // A search starts only if the wizard's repository is logged in or configured;
            // otherwise the method returns quietly.
            if (data.Repository == null || (data.Repository.State != TeamRepositoryState.LOGGED_IN && data.Repository.State != TeamRepositoryState.CONFIGURED))
            {
                return;
            }

            searchCriteria = (searchCriteria != null) ? searchCriteria : string.Empty; // name filter cannot be null

            if (data != null)
            {
                // The criteria are stored on data because GetComponentsICareAbout reads the search
                // string from data.SearchCriteria rather than from its input.
                data.SearchCriteria = new ComponentSearchCriteria(searchCriteria, data.Repository);
                // Progress is shown inline in Block_Progress. The non-blocking runner calls
                // FillInComponents with the criteria and then passes SearchCompleted the result, a
                // cancel flag or the error.
                EmbeddedProgressViewer viewer = new EmbeddedProgressViewer(Block_Progress, true, null);
                runner =
                    new OperationRunner<ComponentSearchCriteria, List<ScmComponent>>(viewer);
                runner.IsBlocking = false;
                runner.Run(
                    FillInComponents,
                    data.SearchCriteria,
                    SearchCompleted);
            }
        }

        /*
         * Retrieve the results set of the search asynchronously; retrieve the dispaly name of
         * the owner (project area, team area, or contributor) using ids from the results.
         */
        private List<ScmComponent> FillInComponents(ComponentSearchCriteria input, IProgressMonitor monitor)
        {

            // The monitor is given 100 units. 10 are reported up front, 20 go to the fetch, 20 to
            // each owner lookup and 10 in the finally block.
            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FETCHING_COMPONENTS_MESSAGE, 100);

            try
            {
                monitor.Worked(10);
                // Cancellation is checked between the slow steps and surfaces as
                // OperationCanceledException. The finally block still reports work and calls Done.
                if (monitor.Canceled)
                {
                    throw new OperationCanceledException();
                }

                // Every component in the repository is fetched, and name filtering happens
                // afterwards on the client.
                List<ScmComponent> foundComponents = ScmClient.DefaultInstance.GetAllComponentsInRepository(data.RepositoryForSelectedComponent,
                    new SubProgressMonitor(monitor, 20));

                if (monitor.Canceled)
                {
                    throw new OperationCanceledException();
                }

                // Only components whose names match the search text go on to owner resolution.
                List<ScmComponent> resultComponents = GetComponentsICareAbout(foundComponents);

                List<ProcessAreaWorkingCopy> processAreasToFind = new List<ProcessAreaWorkingCopy>();
                List<string> userIdsToFind = new List<string>();

                //iterate through the list of components found and figure out what process areas we have to search for for display name
                //or the contributions for the user
                foreach (ScmComponent component in resultComponents)
                {
                    // Owners are split by item type: project and team areas become
                    // ProcessAreaWorkingCopy requests, and any other type is treated as a
                    // contributor id. The inner loops keep each owner id once, so components owned
                    // by A, A and user U yield one area request for A and one user id U.
                    ScmHandle handle = component.Owner;

                    if (handle.ItemType.Equals(com.ibm.team.process.common.ProcessAreaWorkingCopy.PROJECT_AREA) ||
                        handle.ItemType.Equals(com.ibm.team.process.common.ProcessAreaWorkingCopy.TEAM_AREA))
                    {
                        //check to make sure this area hasn't been added already
                        bool exists = false;
                        foreach (ProcessAreaWorkingCopy area in processAreasToFind)
                        {
                            if (area.ItemId.Equals(component.Owner.ItemId))
                            {
                                exists = true;
                            }
                        }

                        if (!exists)
                        {
                            string type = component.Owner.ItemType;
                            ProcessAreaWorkingCopy newProcessArea = new ProcessAreaWorkingCopy(component.Owner.ItemId, data.Repository, type);
                            processAreasToFind.Add(newProcessArea);
                        }
                    }
                    else
                    {
                        //check to be sure that this id hasn't been added already
                        bool exists = false;
                        foreach (string userId in userIdsToFind)
                        {
                            if (userId.Equals(component.Owner.ItemId))
                            {
                                exists = true;
                            }
                        }

                        if (!exists)
                        {
                            userIdsToFind.Add(component.Owner.ItemId);
                        }
                    }
                }

                // The resolved owners are kept in fields rather than returned, so SearchCompleted
                // and later owner changes can pair components with names. Each search overwrites
                // both lists.
                processAreaOwners = ScmClient.DefaultInstance.GetProcessAreaDetailsForComponentOwners(data.RepositoryForSelectedComponent, processAreasToFind,
                    new SubProgressMonitor(monitor, 20));

                userOwners = ScmClient.DefaultInstance.GetUserDetailsForComponentOwners(data.RepositoryForSelectedComponent, userIdsToFind,
                    new SubProgressMonitor(monitor, 20));

                if (monitor.Canceled)
                {
                    throw new OperationCanceledException();
                }

                return resultComponents;
            }
            finally
            {
                monitor.Worked(10);
                monitor.Done();
            }
        }

        private List<ScmComponent> GetComponentsICareAbout(List<ScmComponent> allComponents){

            // Builds a new list and leaves the fetched list unchanged.
            List<ScmComponent> result = new List<ScmComponent>();

            string filter = data.SearchCriteria.SearchString;

            // A trailing "*" is appended unless one is already present, so the text acts as a name
            // prefix. For example, "core" becomes "core*", and whitespace-only input, trimmed to
            // "", becomes "*".
            if (!filter.EndsWith("*"))
            {
                filter += "*";
            }

            //get all the components i care about and return it - its a bit more complicated because i need to do wildcard 
            //search to match
            foreach (ScmComponent allComponent in allComponents)
            {
                // Wildcard.IsMatch decides the match against each component's Name.
                if (Wildcard.IsMatch(allComponent.Name, filter))
                {
                    result.Add(allComponent);
                }
            }

            return result;
        }

        /*
         * Results set has been retrieved from asyn call; populate the list of results and then set
         * the owner name.
         */
        private void SearchCompleted(ComponentSearchCriteria input, List<ScmComponent> components, bool isCancelled, Exception error)
        {
            // When cancelled, the list stays as PerformSearch cleared it and Next is turned off.
            if (isCancelled)
            {
                ButtonPanel.EnableNextButton = false;
                return;
            }
            if (error != null)
            {
                this.ButtonPanel.EnableNextButton = false;
                // Errors from the fetch are reported through the shared exception handler under
                // the add-component title and leave the list empty.
                com.ibm.team.foundation.ui.ExceptionHandler.Handle(Controller.Parent, SCMUILibraryResources.ADD_COMPONENT_TITLE, SCMUILibraryResources.FETCHING_COMPONENTS_ERROR, error);
            }
            else
            {
                try
                {
                    // unfilteredComponents is refilled in step with the visible list so a later
                    // owner change can rebuild from it.
                    unfilteredComponents.Clear();
                    foreach (ScmComponent component in components)
                    {
                        //if process area match, set owner to the i've found
                        bool found = false;
                        ListBox_ComponentWithOwnerItem foundComponent = new ListBox_ComponentWithOwnerItem(component.ItemId, component.Name);
                        // Process-area owners are tried first; only when none matches is the
                        // contributor list searched. A component matching neither is still listed,
                        // just without an owner name.
                        foreach (ComponentOwnerWorkingCopy owner in processAreaOwners)
                        {
                            if (component.Owner.ItemId.Equals(owner.OwnerId))
                            {
                                foundComponent.Owner = owner.OwnerName;
                                foundComponent.OwnerId = owner.OwnerId;
                                found = true;
                            }
                        }

                        //if not a process area, should be a contributor
                        if (!found)
                        {
                            foreach (ComponentOwnerWorkingCopy userOwner in userOwners)
                            {
                                if (component.Owner.ItemId.Equals(userOwner.OwnerId))
                                {
                                    foundComponent.Owner = userOwner.OwnerName;
                                    foundComponent.OwnerId = userOwner.OwnerId;
                                }
                            }
                        }

                        data.ComponentSearchResultsForBaseline.Add(foundComponent);
                        unfilteredComponents.Add(component);
                    }

                    // The current owner filter is applied right away. This can replace the list
                    // just built, for example with only the current user's components.
                    FilterExistingComponents();
                }
                catch (Exception exc)
                {
                    // Any exception while building the list is only traced, so the list may be
                    // left partly filled.
                    RTCTrace.Msg(TraceLevel.Warning, "AddComponent_Page2_1::WorkerCompleted error " + exc);
                }
            }
        }

        private void FilterExistingComponents()
        {
            // With no owner chosen yet, the full list from SearchCompleted stays as it is.
            if(selectedOwner == null)
            {
                return;
            }

            //filter to what we selected
            string ownerId = null;

            // The "other user" and "other area" entries leave the list unchanged, because a picker
            // selects a concrete owner right after. Entries are told apart by DisplayName, not by
            // reference.
            if (selectedOwner.DisplayName.Equals(OwnerData.OtherTeamPaArea.DisplayName) || selectedOwner.DisplayName.Equals(OwnerData.OtherUserNode.DisplayName))
            {
                return;
            }
            else if (selectedOwner.DisplayName.Equals(OwnerData.CurrentUserNode.DisplayName))
            {
                // If no contributor is found, ownerId is null, String.Equals matches no owner, and
                // the list ends up empty.
                ownerId = GetCurrentUserItemId();
            }
            else
            {
                // For an owner picked in a dialog, its item id is compared with component owner
                // ids.
                ownerId = selectedOwner.ItemID;
            }

            bool anyUser = false;
            if (selectedOwner.DisplayName.Equals(OwnerData.AnyUser.DisplayName))
            {
                anyUser = true;
            }
            ComponentOwnerWorkingCopy foundOwner = null;

            // A specific owner is looked up among the area owners first and then among the
            // contributors from the last search.
            if (!anyUser)
            {
                //go through all the owners in process areas, if we find a match, filter
                bool found = false;
                foreach (ComponentOwnerWorkingCopy owner in processAreaOwners)
                {
                    if (String.Equals(ownerId, owner.OwnerId))
                    {
                        foundOwner = owner;
                        found = true;
                    }
                }

                if (!found)
                {

                    foreach (ComponentOwnerWorkingCopy owner in userOwners)
                    {
                        if (String.Equals(ownerId, owner.OwnerId))
                        {
                            foundOwner = owner;
                        }
                    }
                }
            }            

            // The list is cleared before rebuilding. If the chosen owner owns none of the fetched
            // components, it stays empty.
            data.ComponentSearchResultsForBaseline.Clear();

            if (foundOwner != null)
            {
                foreach (ScmComponent component in unfilteredComponents)
                {
                    // Only components owned by that id are kept, all labelled with the same owner
                    // name. Example: with components owned by A and B, choosing A leaves only A's
                    // components.
                    if (component.Owner.ItemId.Equals(ownerId))
                    {
                        ListBox_ComponentWithOwnerItem foundComponent = new ListBox_ComponentWithOwnerItem(component.ItemId, component.Name);
                        foundComponent.Owner = foundOwner.OwnerName;
                        foundComponent.OwnerId = foundOwner.OwnerId;
                        data.ComponentSearchResultsForBaseline.Add(foundComponent);
                    }
                }
            }
            else if (anyUser)
            {
                // Any user rebuilds the whole list, pairing names exactly as SearchCompleted does:
                // area owners first, then contributors.
                foreach (ScmComponent component in unfilteredComponents)
                {
                    //if process area match, set owner to the i've found
                    bool found = false;
                    ListBox_ComponentWithOwnerItem foundComponent = new ListBox_ComponentWithOwnerItem(component.ItemId, component.Name);
                    foreach (ComponentOwnerWorkingCopy owner in processAreaOwners)
                    {
                        if (component.Owner.ItemId.Equals(owner.OwnerId))
                        {
                            foundComponent.Owner = owner.OwnerName;
                            foundComponent.OwnerId = owner.OwnerId;
                            found = true;
                        }
                    }

                    //if not a process area, should be a contributor
                    if (!found)
                    {
                        foreach (ComponentOwnerWorkingCopy userOwner in userOwners)
                        {
                            if (component.Owner.ItemId.Equals(userOwner.OwnerId))
                            {
                                foundComponent.Owner = userOwner.OwnerName;
                                foundComponent.OwnerId = userOwner.OwnerId;
                            }
                        }
                    }

                    data.ComponentSearchResultsForBaseline.Add(foundComponent);
                }
            }
        }
    }

    /// <summary>
    /// Input handed to the search runner: the trimmed name text and the wizard's repository, set by
    /// PerformSearch and read back through data.SearchCriteria.
    /// </summary>
    public class ComponentSearchCriteria
    {
        public String SearchString
        {
            get;
            set;
        }

        public ITeamRepository Repository
        {
            get;
            set;
        }

        public ComponentSearchCriteria(String searchCriteria, ITeamRepository repository)
        {
            this.Repository = repository;
            this.SearchString = searchCriteria;
        }
    }
}
