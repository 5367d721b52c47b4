/*
 * Collects the criteria for a file search in a WPF dialog: a repository, a workspace or stream
 * location, a component, a maximum result count and a name pattern. Changing the repository resets
 * the location and component combos and the validity flags. Choosing a combo's browse entry opens
 * a picker, and the picked item goes to the top of that combo. Four boolean flags track whether
 * the name, location, component and maximum are acceptable, and validateForm enables Search only
 * when all four are true. On Search the chosen values are packed into a ParmsFileSearchCriteria
 * and the repository is kept for the caller.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.filesystem.client.registry;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.filesystem.ui.searchdata;
using ComponentData = com.ibm.team.scm.ui.searchdata.ComponentData;
using LocationData = com.ibm.team.scm.ui.searchdata.LocationData;
using RepositoryInfo = com.ibm.team.scm.ui.searchdata.RepositoryInfo;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.validationrules;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client;
using com.ibm.team.scm;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.service.rest;
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.scm.ui.searchdata;
using com.ibm.team.scm.ui.usercontrols.workspacestreampicker;

using com.ibm.team.process.ui.authentication;

namespace com.ibm.team.filesystem.ui.searchui
{
	/// <summary>
	/// Interaction logic for FileSearchDialog.xaml
	/// </summary>
	public partial class FileSearchDialog
	{
		/// <summary>
		/// Null until OnSearch runs with a logged-in repository; it then holds the criteria built
		/// by GetSearchParms.
		/// </summary>
		public ParmsFileSearchCriteria SearchCriteria
		{
			get; private set;
		}

		/// <summary>
		/// Read from the shared SearchPersistedData instance, which is also the DataContext of the
		/// max-results text box.
		/// </summary>
		public int MaxResults
		{
			get { return SearchPersistedData.Instance.MaxResults; }
		}

		public String PatternMatches
		{
			get { return SearchPersistedData.Instance.PatternMatches; }
		}

		/// <summary>
		/// Set only by a successful OnSearch, together with SearchCriteria; otherwise stays null.
		/// </summary>
		public ITeamRepository SearchRepository
		{
			get;
			private set;
		}

		/// <summary>
		/// Obtained once in the constructor; FillRepositoryInfo uses it to list the repositories
		/// the platform already knows.
		/// </summary>
		private readonly ITeamRepositoryClient repositoryClient;

		/// <summary>
		/// These collections are the DataContexts of the three combos, so clearing or inserting
		/// items here changes what the combos list.
		/// </summary>
		private readonly ObservableCollection<LocationData> locationData = new ObservableCollection<LocationData>();
		private readonly ObservableCollection<RepositoryInfo> repositoryData = new ObservableCollection<RepositoryInfo>();
		private readonly ObservableCollection<ComponentData> componentData = new ObservableCollection<ComponentData>();

		/// <summary>
		/// Last ordinary repository entry the user chose; it is reselected when opening a new
		/// connection fails.
		/// </summary>
		private RepositoryInfo savedRepoSelection;
		/// <summary>
		/// Validity flags read by validateForm. Name and location start false, so Search stays
		/// disabled until both are supplied. Maximum and component start true.
		/// </summary>
		private bool nameValidator = false;
		private bool maxValValidator = true;
		private bool locationValidator = false;
		private bool compValidator = true;

		/// <summary>
		/// Placeholder location entry. It is removed once a real workspace is picked and re-added
		/// whenever InitializeLocationCombo rebuilds the list.
		/// </summary>
		private LocationData selectALocation = LocationData.SelectALocationNode;
		/// <summary>
		/// Display name of the blank placeholder repository, used to find and remove it once a real
		/// connection is added.
		/// </summary>
		private readonly String BLANK = "";

		/// <summary>
		/// Full workspace record for the chosen location; CheckComponentAndWorkspace reads its
		/// component flows.
		/// </summary>
		private Workspace selectedLocation = null;

		public FileSearchDialog(DependencyObject parent)
		{
			InitializeComponent();
			repositoryClient = TeamPlatform.GetTeamRepositoryClient();
			WPFUtil.ParentToWin32Window(parent, this);
			SearchCriteria = null;
			SearchRepository = null;
			searchButton.IsEnabled = true;
			repoCombo.DataContext = repositoryData;
			locationCombo.DataContext = locationData;
			componentCombo.DataContext = componentData;
			FillRepositoryInfo();
			InitializeLocationCombo();
			InitializeComponentCombo();
			maxResultsTextBox.DataContext = SearchPersistedData.Instance;
			nameBeginsWithText.DataContext = SearchPersistedData.Instance;
			// The message uses the same upper bound of 2048 that checkMaxResult enforces.
			fileSearchIntegerValidationRule.ErrorMessage = String.Format(FilesystemUIResources.MaxResultsErrorMsg, 2048);
			namePatternValidationRule.ErrorMessage = FilesystemUIResources.FileNamePatternInvalid;
			errorIcon.Visibility = Visibility.Collapsed;
			errorText.Content = string.Empty;
			// Search was enabled above, but this call recomputes it from the login state and the
			// validity flags.
			UpdateControls();
		}

		/// <summary>
		/// Location and component choices belong to the previous repository, so both lists go back
		/// to their placeholders before the flags are reset.
		/// </summary>
		private void HandleRepositoryChange()
		{
			InitializeLocationCombo();
			InitializeComponentCombo();
			initializeValidator();
			UpdateControls();
		}

		private void OnRepositorySelect(object sender, SelectionChangedEventArgs e)
		{
			RepositoryInfo repoInfo = GetRepositoryInfo();
			if (repoInfo != null)
			{
				// On success the new connection is put at the top, the blank placeholder is
				// dropped if present, and the new entry is selected; on failure the earlier choice
				// is restored.
				if (repoInfo.IsNewRepository())
				{
					ITeamRepository repository = RepositoryConnectionUtils.CreateNewRepositoryConnection(this);
					if (repository != null)
					{
						repoInfo = new RepositoryInfo(repository);
						// Where().Single() expects exactly one blank entry; FillRepositoryInfo
						// adds it at most once, and only when no repositories exist.
						if (repositoryData.Any(p => p.DisplayName == BLANK))
						{
							repositoryData.Remove(repositoryData.Where(i => i.DisplayName == BLANK).Single());
						}
						repositoryData.Insert(0, repoInfo);
						repoCombo.SelectedItem = repoInfo;
					}
					else
					{
						repoCombo.SelectedItem = savedRepoSelection;
					}
				}
				else
				{
					savedRepoSelection = repoInfo;
					HandleRepositoryChange();
				}
			}
			e.Handled = true;
		}

		private void OnLogin(object sender, RoutedEventArgs e)
		{
			RepositoryInfo repoInfo = GetRepositoryInfo();
			if (repoInfo != null && !repoInfo.IsLoggedIn())
			{
				// An entry with no repository gets one through the connection dialog; an existing
				// repository just logs in.
				if (repoInfo.GetRepository() == null)
				{
					ITeamRepository repository = RepositoryConnectionUtils.CreateNewRepositoryConnection(this);
					repoInfo.SetRepository(repository);
				}
				else
				{
					repoInfo.Login(this);
				}
			}
			UpdateControls();
		}

		private RepositoryInfo GetRepositoryInfo()
		{
			return repoCombo.SelectedItem as RepositoryInfo;
		}

		/// <summary>
		/// Adds one entry per known repository and selects the first that is logged in. For
		/// repositories A (logged out) and B (logged in) the list is A, B, null-entry, and B is
		/// selected. With no repositories a blank placeholder comes first instead. The list always
		/// ends with an entry wrapping null.
		/// </summary>
		private void FillRepositoryInfo()
		{
			ITeamRepository[] repos = repositoryClient.GetTeamRepositories();
			if (repos != null && repos.Length > 0)
			{
				RepositoryInfo repo = null;
				for (int i = 0; i < repos.Length; i++)
				{
					RepositoryInfo info = new RepositoryInfo(repos[i]);
					repositoryData.Add(info);
					if (repo == null && info.IsLoggedIn())
					{
						repo = info;
					}
				}
				repoCombo.SelectedItem = repo;
			}
			else
			{
				repositoryData.Add(RepositoryInfo.BlankRepo);
			}
			repositoryData.Add(new RepositoryInfo(null));
		}

		private void locationComboSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			RepositoryInfo repoInfo = GetRepositoryInfo();
			if (repoInfo != null && repoInfo.IsLoggedIn())
			{
				LocationData ld = locationCombo.SelectedItem as LocationData;
				// The browse entry opens the workspace/stream picker. On OK, the full workspace
				// record is fetched and the picked entry is reused if already listed, otherwise
				// inserted at the top.
				if (ld != null && ld.IsWorkspaceStreamNode)
				{
					WorkspaceStreamPickerDataContext wspicker = new WorkspaceStreamPickerDataContext(GetRepositoryInfo().GetRepository());
					WorkspaceStreamPickerDialog wsPickerDlg = new WorkspaceStreamPickerDialog(this, wspicker);
					WPFUtil.ShowModalDialog(wsPickerDlg);
					if (wsPickerDlg.DialogResult.GetValueOrDefault() && wsPickerDlg.SelectedWorkspace != null)
					{
						BasicWorkspaceDetails bw = wsPickerDlg.SelectedWorkspace;
						ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(bw.repositoryUrl);
						selectedLocation = ScmClient.DefaultInstance.GetWorkspace(repository, bw.ItemId, null).Workspace;
						LocationData newld = new LocationData(bw.ItemId, bw.Name, bw.Stream);
						// The handler is detached while the selection is set in code, so it does
						// not run again for its own change.
						locationCombo.SelectionChanged -= locationComboSelectionChanged;
						if (locationData.Any(p => p.ItemID.Equals(bw.ItemId)))
						{
							locationCombo.SelectedItem = getExistingLocationfromList(bw.ItemId);
						}
						else
						{
							locationData.Insert(0, newld);
							locationCombo.SelectedItem = newld;
						}
						locationCombo.SelectionChanged += locationComboSelectionChanged;
						// Once a real location exists the placeholder is removed, so it cannot be
						// chosen again until the repository changes.
						if (locationData.Any(p => p.IsSelectALocationNode))
						{
							locationData.Remove(locationData.Where(i => i.IsSelectALocationNode).Single());
						}
						// Only this path sets the location flag true; initializeValidator resets
						// it to false.
						locationValidator = true;
					}
					else
					{
						locationCombo.SelectedIndex = locationCombo.Items.IndexOf(locationCombo.SelectionBoxItem);
					}
				}
				else if (ld != null && ld.IsWorkspaceStream)
				{
					WorkspaceRegistry wr = WorkspaceRegistry.DefaultInstance;
					ITeamRepository repository = repoInfo.GetRepository();
					// The local workspace registry is tried first; only when it has no copy is the
					// workspace fetched from the server.
					WorkspaceWorkingCopy workspaceWorkingCopy = wr.GetWorkspace(repository.ConnectionInfo.RepositoryURI, ld.ItemID);
					if (workspaceWorkingCopy != null)
					{
						selectedLocation = workspaceWorkingCopy.DTO;
					}
					else
					{
						changeSelectedLocation(repository, ld.ItemID);
					}
				}
				// Runs on every path, including a placeholder selection, so the component check
				// always matches the current location.
				CheckComponentAndWorkspace(); 
			}
			e.Handled = true;
		}

		/// <summary>
		/// Fetches the workspace on a blocking runner that reports progress in the status bar. If
		/// the fetch is cancelled or fails, selectedLocation keeps its previous value; a failure
		/// also shows an error.
		/// </summary>
		private void changeSelectedLocation(ITeamRepository repository, String workspaceItemId)
		{
			IProgressViewer aProgressViewer = new VsStatusbarProgressViewer(Dispatcher, FilesystemUIResources.FETCHING_WORKSPACES_STREAM);
			OperationRunner<Object, Workspace> operationRunner = new OperationRunner<Object, Workspace>(aProgressViewer);
			operationRunner.IsBlocking = true;
			operationRunner.Run(delegate(Object o, IProgressMonitor monitor)
			{
				try
				{
					return ScmClient.DefaultInstance.GetWorkspace(repository, workspaceItemId, monitor).Workspace;
				}
				finally
				{
					// Done is called whether the fetch returns or throws.
					monitor.Done();
				}
			},
					workspaceItemId,
					(Object o, Workspace workspaceDTO, bool isCancelled, Exception error) =>
					{ //OnCompletion
						if (isCancelled) { return; }
						if (error != null)
						{
							foundation.ui.ExceptionHandler.HandleException(FilesystemUIResources.FETCHING_WORKSPACES_STREAM,
									FilesystemUIResources.ErrorFetchingWorkspaceStreams, error);
							return;
						}

						selectedLocation= workspaceDTO;
					}
				);

		}

		/// <summary>
		/// After a reset the location is back on its placeholder, so its flag is false. The
		/// component placeholder has no ID, so no component check applies and its flag is true.
		/// </summary>
		private void initializeValidator()
		{
			checkMaxResult();
			locationValidator = false;
			compValidator = true;
		}

		/// <summary>
		/// The placeholder is first and the browse entry second; index 0 selects the placeholder.
		/// </summary>
		private void InitializeComponentCombo()
		{
			componentData.Clear();
			componentData.Add(ComponentData.SelectAComponentNode);
			componentData.Add(ComponentData.BrowseComponetNode);
			componentCombo.SelectedIndex = 0;
		}

		private void InitializeLocationCombo()
		{
			locationData.Clear();
			locationData.Add(selectALocation);
			locationData.Add(LocationData.WorkspaceStreamLocationNode);
			locationCombo.SelectedIndex = 0;
		}

		private void validateForm()
		{
			if (nameValidator && locationValidator && compValidator && maxValValidator)
			{
				searchButton.IsEnabled = true;
			}
			else
			{
				searchButton.IsEnabled = false;
			}
		}

		private void OnComponentSelect(object sender, SelectionChangedEventArgs e)
		{
			RepositoryInfo repoInfo = GetRepositoryInfo();
			if (repoInfo != null && repoInfo.IsLoggedIn())
			{
				ComponentData cd = componentCombo.SelectedItem as ComponentData;
				if ((cd != null) && cd.IsBrowseNode)
				{
					// The component list is limited to the chosen workspace or stream when there
					// is one, else gets null.
					var componentList = new ComponentList(this, repoInfo, GetLocationIDIfWorkspaceStream());
					componentList.FetchComponents();
					if (componentList.DialogResult.GetValueOrDefault() && componentList.DialogResult != null)
					{
						// The list is rebuilt before inserting, so only the latest picked
						// component is kept next to the two fixed entries.
						InitializeComponentCombo();
						componentData.Insert(0, componentList.SelectedComponent);
						componentCombo.SelectedItem = componentList.SelectedComponent;
					}
					else
					{
						componentCombo.SelectedIndex = componentCombo.Items.IndexOf(componentCombo.SelectionBoxItem);
					}
				}
				else
				{
					compValidator = true;
				}
				CheckComponentAndWorkspace();
			}
			e.Handled = true;
		}

		private String GetLocationIDIfWorkspaceStream()
		{
			LocationData ld = locationCombo.SelectedItem as LocationData;
			// Only a non-special entry that is a workspace or stream yields an ID.
			if (ld == null || ld.IsSpecial || !ld.IsWorkspaceStream)
			{
				// null if can not find out workspace ID or it is not workspace or it is special node
				return null;
			}
			return ld.ItemID;
		}

		/// <summary>
		/// Checks only when component, location and workspace record are all known. For component
		/// C1 and a location whose flows hold C2 and C3, the error shows and Search is disabled. If
		/// any of the three is missing, compValidator keeps its value.
		/// </summary>
		private void CheckComponentAndWorkspace()
		{
			errorIcon.Visibility = Visibility.Collapsed;
			errorText.Content = string.Empty;
			if (GetComponentID() != null && GetLocationID() != null && selectedLocation != null)
			{
				String _componentId = GetComponentID();
				foreach (ComponentFlow cf in selectedLocation.CurrentComponentFlows)
				{
					if (cf.Component.ItemId.Equals(_componentId))
					{
						compValidator = true;
						validateForm();
						return;
					}
				}
				errorIcon.Visibility = Visibility.Visible;
				errorText.Content = FilesystemUIResources.LocationDoesNotContainComponent;
				compValidator = false;
			}
			validateForm();
		}
		private String GetComponentID()
		{
			ComponentData cd = componentCombo.SelectedItem as ComponentData;
			if (cd == null || cd.IsSpecial)
			{
				// null if can not find out component ID or it is special node
				return null;
			}
			return cd.ItemID;
		}
		private String GetLocationID()
		{
			LocationData ld = locationCombo.SelectedItem as LocationData;
			if (ld == null || ld.IsSpecial)
			{
				// null if can not find out location ID or it is special node
				return null;
			}
			return ld.ItemID;
		}
		/// <summary>
		/// Returns the first entry with that ID, or null when none match.
		/// </summary>
		private LocationData getExistingLocationfromList(String itemId)
		{
			foreach (LocationData location in locationData)
			{
				if (location.ItemID.Equals(itemId))
				{
					return location;
				}
			}
			return null;
		}
		/// <summary>
		/// Trimmed text, or null when the box is empty or only spaces.
		/// </summary>
		private String GetPrefixName()
		{
			String prefixName = nameBeginsWithText.Text.Trim();
			if (!String.IsNullOrEmpty(prefixName))
			{
				return prefixName;
			}
			return null;
		}

		/// <summary>
		/// Without a logged-in repository the dialog result is false and SearchCriteria stays null.
		/// </summary>
		private void OnSearch(object sender, RoutedEventArgs e)
		{
			RepositoryInfo repoInfo = GetRepositoryInfo();
			if (repoInfo != null && repoInfo.IsLoggedIn())
			{
				SearchCriteria = GetSearchParms();
				SearchRepository = repoInfo.GetRepository();
				DialogResult = true;
			}
			else
			{
				DialogResult = false;
			}
		}

		private ParmsFileSearchCriteria GetSearchParms()
		{
			// Context type and item type are fixed; only the component, location, count, name and
			// case flag come from the controls.
			return new ParmsFileSearchCriteria()
			{
				componentItemId = GetComponentID(),
				locationItemId = GetLocationID(),
				length = MaxResults,
				contextType = "Workspace",
				name = GetPrefixName(),
				isNameCaseSensitive = caseSensitive.IsChecked.GetValueOrDefault() == true,
				versionableItemType = "FileItem",
				versionableItemTypeNamespace = "com.ibm.team.scm"

			};
		}

		private void UpdateControls()
		{
			RepositoryInfo repoInfo = GetRepositoryInfo();
			// When logged in, the combos are enabled and validateForm decides Search; otherwise
			// only the login button stays enabled.
			if (repoInfo != null && repoInfo.IsLoggedIn())
			{
				loginButton.IsEnabled = !repoInfo.IsLoggedIn();
				locationCombo.IsEnabled = componentCombo.IsEnabled = true;
				validateForm();
			}
			else
			{
				loginButton.IsEnabled = true;
				locationCombo.IsEnabled = componentCombo.IsEnabled = searchButton.IsEnabled = false;
			}
		}

		private void MaxResultsTextBox_OnTextChanged(object sender, TextChangedEventArgs e)
		{
			checkMaxResult();
			validateForm();
		}

		/// <summary>
		/// Accepts whole numbers from 1 to 2048. "0", "3000", "abc" and empty text all fail.
		/// </summary>
		private void checkMaxResult()
		{
			int max;
			if (int.TryParse(maxResultsTextBox.Text, out max) && max > 0 && max <= 2048)
			{
				maxValValidator = true;
			}
			else
			{
				maxValValidator = false;
			}
		}

		// Callback for the text box to entry the name for matching
		// TextBox.TextChanged event
		private void OnNamePatternChanged(object sender, TextChangedEventArgs e)
		{
			nameValidator = false;
			// The pattern matches text made only of backslashes, '?' and '*'. "*.cs" is accepted,
			// while "*", "??" or an empty name are rejected.
			Regex re = new Regex(@"^((\\?)(\\*)([\\?\*]*))+$");
			String namePattern = GetPrefixName();
			nameValidator = false;
			if (namePattern != null && namePattern.Length > 0)
			{
				bool isMatch = re.IsMatch(namePattern);
				if (!isMatch)
				{
					nameValidator = true;
				}

			}
			validateForm();
		}
	}
}
