/*
 * Shows a dialog for requesting a build of one build definition and collects the user's property
 * changes for the caller. The constructor disables the option, property and edit controls and
 * fetches the full definition through an OperationRunner. A RequestBuildLogicProvider does that
 * fetch, and its completion callback enables the expanders and fills the property list. The
 * provider's virtual methods act as hooks that change how the submit button, the personal-build
 * checkbox, repository browsing and the build workspace property behave. After DialogResult
 * becomes true, the caller reads IsPersonalBuild, GetNewModifiedProperties and
 * GetRemovedProperties.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.build.client;
using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.data;
using com.ibm.team.build.util;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.util;
using com.ibm.team.scm.common;

namespace com.ibm.team.build.ui
{
	/// <summary>
	/// Interaction logic for RequestBuild.xaml
	/// </summary>
	public partial class RequestBuild : RTCWindow
	{
		/// <summary>
		/// The definition chosen by the user; its Id is shown in the dialog and its RepositoryURL
		/// locates the repository for fetching and editing.
		/// </summary>
		private readonly BuildDefinitionWrapper defWrapper;
		/// <summary>
		/// Backs the properties list view; only entries kept here are candidates for
		/// GetNewModifiedProperties.
		/// </summary>
		private readonly ObservableCollection<BuildPropertyItem> itemsSource;
		/// <summary>
		/// Holds the required workspace property that is kept out of the list; it is set only when
		/// PopulateProperties finds such a property, and null otherwise.
		/// </summary>
		public BuildPropertyData PvtBuildWorksapceData;
		/// <summary>
		/// Receives the data of each property the user removes from the list, so the caller can
		/// report removals separately.
		/// </summary>
		private List<BuildPropertyData> removedProperties;
		private RequestBuildLogicProvider buildLogicProvider;

		public RequestBuild(DependencyObject parent, BuildDefinitionWrapper wrapper, RequestBuildLogicProvider buildLogicProvider)
			: base(parent)
		{
			InitializeComponent();
			this.buildLogicProvider = buildLogicProvider;
            // The back-reference must be set before GetDefintion and SetSubmitButton run, because
            // the provider's callbacks reach the dialog only through it.
            this.buildLogicProvider.RequestBuildDlg = this;
			defWrapper = wrapper;
			itemsSource = new ObservableCollection<BuildPropertyItem>();
			removedProperties = new List<BuildPropertyData>(1);

			buildTextBox.Text = wrapper.Id;
			personalBuildCheckBox.IsChecked = false;
			repoBrowseButton.IsEnabled = false;
			editPropButton.IsEnabled = false;
			removePropButton.IsEnabled = false;
			propertyDescriptionlabel.Text = String.Empty;
			buildOptionsExpander.IsEnabled = false;
			buildPropertiesExpander.IsEnabled = false;
			// Fetches the definition; the expanders stay disabled until the completion callback
			// enables them.
			GetDefintion();
		    // With the base provider, this enables submit straight away, before the definition
		    // fetch has finished.
		    buildLogicProvider.SetSubmitButton();
		}

		public void SetBuildOptionsExpander(bool isEnabled)
		{
            buildOptionsExpander.IsEnabled = isEnabled;
		}

		public void SetBuildPropertiesExpander(bool isEnabled)
		{
            buildPropertiesExpander.IsEnabled = isEnabled;
		}

		public void SetBuildOptionsExpanderVisibility(Visibility visibility)
		{
            buildOptionsExpander.Visibility = visibility;          
		}

		public void SetSubmitButton(bool isEnabled)
		{
			submitButton.IsEnabled = isEnabled;
		}

		public void SetRepoBrowseButton(bool isEnabled) 
        {
            repoBrowseButton.IsEnabled = isEnabled;
		}

        public void SetRepoText(String text)
		{
			repositoryWorksapceTextBox.Text = text;
		}

		private void GetDefintion()
		{
			IProgressViewer viewer = new VsStatusbarProgressViewer(this, BuildUIResourceUtil.FetchingBuildData);
			OperationRunner<BuildDefinitionWrapper, BuildDefinition> runner = new OperationRunner<BuildDefinitionWrapper, BuildDefinition>(viewer);
			// The provider's worker returns the BuildDefinition, and WorkerCompletedGetDefintion
			// then gets the result, the cancel flag and any exception.
			runner.Run((input, monitor) => buildLogicProvider.WorkerRunGetDefintion(input,monitor), defWrapper, buildLogicProvider.WorkerCompletedGetDefintion);
		}

		/// <summary>
		/// Sorts each property into one of three outcomes, and the first matching branch wins. With
		/// a null sequence, the list is still bound, but it stays empty.
		/// </summary>
		public void PopulateProperties(IEnumerable<BuildProperty> properties)
		{
			if (properties != null)
			{
				foreach (BuildProperty buildProperty in properties)
				{
					// Optional string-kind properties are listed as plain
					// name/value/description/hidden data. This test comes before
					// shouldDisplayProperty, so GenericEditAllowed is not checked for them.
					if (!buildProperty.Required && (buildProperty.Kind!=null) && BuildPropertyData.STRING_KIND.Equals(buildProperty.Kind))
					{
						BuildPropertyData data = new BuildPropertyData(buildProperty.Name, buildProperty.Value, buildProperty.Description, buildProperty.Hidden);
						BuildPropertyItem item = new BuildPropertyItem(data);
						itemsSource.Add(item);
					}
					else if (!buildProperty.GenericEditAllowed && buildProperty.Required && buildProperty.Kind != null &&
					         BuildPropertyData.SOURCE_BUILD_WORKSPACE.Equals(buildProperty.Name) &&
					         BuildPropertyData.WORKSPACE_KIND.Equals(buildProperty.Kind))
					{
					    // A required, non-generic workspace property named SOURCE_BUILD_WORKSPACE
					    // is kept aside rather than listed, and it is marked MODIFY so that it
					    // counts as changed if it is submitted.
					    PvtBuildWorksapceData = new BuildPropertyData(buildProperty.Name, buildProperty.Value, buildProperty.Description, buildProperty.Hidden, buildProperty.Kind, false, true);
						PvtBuildWorksapceData.Status = BuildPropertyStatus.MODIFY;
					}
					else if (shouldDisplayProperty(buildProperty))
					{
						// Every other displayable property gets its data from the provider, which
						// keeps kind, edit and required flags.
						BuildPropertyData data = buildLogicProvider.GetBuildPropertyData( buildProperty );
						BuildPropertyItem item = new BuildPropertyItem(data);
						itemsSource.Add(item);
					}
				}
			}
			// Binding happens after the loop, so the list shows all added items at once.
			propertiesListView.DataContext = itemsSource;
		}

		/// <summary>
		/// Certain properties are not to be edited by user.The build scheduler sets it, so we need to 
		/// not display it in UI. 
		/// </summary>
		/// <param name="buildProperty"></param>
		/// <returns></returns>
		public static bool shouldDisplayProperty(BuildProperty buildProperty)
		{
			// A property is shown only when it is non-null, generically editable and not the
			// scheduler-set property.
			return buildProperty != null && buildProperty.GenericEditAllowed && 
				!(BuildPropertyData.SCHEDULED_PROPERTY.Equals(buildProperty.Name));
		}

		private void personalBuildCheckBox_Clicked(object sender, RoutedEventArgs e)
		{

            // The provider decides what ticking the checkbox does; the base provider only
            // re-enables submit.
            buildLogicProvider.PersonalBuildCheckBoxClicked(sender, e);
		    
		}

		private void submitButton_Click(object sender, RoutedEventArgs e)
		{			
			// Setting DialogResult closes the dialog and tells the caller to read the collected
			// properties.
			DialogResult = true;
		}

		public bool IsPersonalBuild()
		{
		    bool? isPersonal = personalBuildCheckBox.IsChecked;
		    return isPersonal.GetValueOrDefault() && isPersonal != null;
		}

		/// <summary>
		/// Gives the provider a chance to add its entries first, for example the workspace
		/// property, and then appends every listed item whose status is MODIFY or ADD. Items
		/// removed from the list are not included, even if they had been edited.
		/// </summary>
		public List<BuildPropertyData> GetNewModifiedProperties()
		{
			List<BuildPropertyData> newModifiedProperties = new List<BuildPropertyData>();
            buildLogicProvider.AddBuildWorkspace(newModifiedProperties);
		    foreach (BuildPropertyItem bpItem in itemsSource)
			{
				if (bpItem.PropertyData.Status == BuildPropertyStatus.MODIFY ||
				    bpItem.PropertyData.Status == BuildPropertyStatus.ADD)
				{
					newModifiedProperties.Add(bpItem.PropertyData);
				}
			}

		    return newModifiedProperties;
		}

		public List<BuildPropertyData> GetRemovedProperties()
		{
			return removedProperties;
		}

		private void AddPropButton_Click(object sender, RoutedEventArgs e)
		{
			AddBuildProperty dialog = new AddBuildProperty(this);
			WPFUtil.ShowModalDialog(dialog);
			if (dialog.DialogResult == true)
			{
				BuildPropertyData added = dialog.GetAddedProperty();
				BuildPropertyItem bpItem = new BuildPropertyItem(added);
				// A new item is added to the list only when the add dialog returns OK.
				itemsSource.Add(bpItem);
			}
		}

		private void RemovePropButton_Click(object sender, RoutedEventArgs e)
		{
			BuildPropertyItem bpItem = propertiesListView.SelectedItem as BuildPropertyItem;
			if (bpItem != null)
			{
				// The data is recorded before the item leaves the list, so the removal can still
				// be reported through GetRemovedProperties.
				removedProperties.Add(bpItem.PropertyData);
				itemsSource.Remove(bpItem);
			}
		}

		private void EditPropButton_Click(object sender, RoutedEventArgs e)
		{
			EditProperty(propertiesListView.SelectedItem as BuildPropertyItem);
		}

		/// <summary>
		/// Walks up the visual tree from the clicked element, and opens the editor only when the
		/// click landed inside a ListViewItem; clicks on empty space or on headers do nothing.
		/// </summary>
		private void PropertiesListView_OnMouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			if (sender is ListView)
			{
				DependencyObject obj = e.OriginalSource as DependencyObject;
				while ((obj != null) && (!(obj is ListViewItem)))
				{
					obj = System.Windows.Media.VisualTreeHelper.GetParent(obj);
				}
				if (obj != null)
				{
					EditProperty(propertiesListView.SelectedItem as BuildPropertyItem);
				}
			}
		}

		private void EditProperty(BuildPropertyItem bpItem)
		{
			if (bpItem != null)
			{
				// The repository is looked up from the definition's URL, so the editor can work
				// against the same server.
				ITeamRepository repo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(defWrapper.RepositoryURL);
				// The factory picks the editor that matches the property data.
				BuildPropertyEditor dialog = BuildPropertyEditorFactory.Instance.GetBuildPropertyEditor(
					this, repo, bpItem.PropertyData);
				WPFUtil.ShowModalDialog(dialog);
				if (dialog.DialogResult == true)
				{
					BuildPropertyData edited = dialog.GetEditedProperty();
					if (edited != null)
					{
						// Refreshes the description label and marks the item MODIFY, so
						// GetNewModifiedProperties picks it up.
						bpItem.UpdateBuildPropertyData(edited);
						propertyDescriptionlabel.Text = bpItem.Description;
						bpItem.PropertyData.Status = BuildPropertyStatus.MODIFY;
					}
				}
			}
		}

		/// <summary>
		/// Edit and remove are enabled only while an item is selected.
		/// </summary>
		private void propertiesListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			BuildPropertyItem bpItem = propertiesListView.SelectedItem as BuildPropertyItem;
			if (bpItem != null)
			{
				propertyDescriptionlabel.Text = bpItem.Description;
				editPropButton.IsEnabled = true;
				removePropButton.IsEnabled = true;

			}
			else
			{
				propertyDescriptionlabel.Text = String.Empty;
				editPropButton.IsEnabled = false;
				removePropButton.IsEnabled = false;
			}

		}
        
        protected void repoBrowseButton_Click(object sender, RoutedEventArgs routedEventArgs)
        {

            // The handler passes the definition wrapper so the provider can find the repository to
            // browse.
            buildLogicProvider.RepoBrowseButtonClick(sender,routedEventArgs,defWrapper);
        }
	}

    //********************************************  Logic Provider class ***************************

    public class RequestBuildLogicProvider
    {
        public RequestBuild RequestBuildDlg
        {
            get;
            set;
        }

        /// <summary>
        /// Base behaviour: submit is always enabled. Overrides can apply their own conditions.
        /// </summary>
        public virtual void SetSubmitButton()
        {
            RequestBuildDlg.submitButton.IsEnabled = true;
        }

        public virtual void PersonalBuildCheckBoxClicked(object sender, RoutedEventArgs e)
        {
            SetSubmitButton();
        }

        public virtual BuildDefinition WorkerRunGetDefintion(BuildDefinitionWrapper argument, IProgressMonitor monitor)
        {
            try
            {
                // The work is split into 100 units, and half of them are reported once the
                // repository has been resolved.
                monitor = ProgressMonitorUtil.BeginWork(monitor, BuildUIResourceUtil.FetchingBuildDef, 100);
                ITeamRepository repo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(argument.RepositoryURL);
                monitor.Worked(50);
                return BuildClient.DefaultInstance.GetBuildDefinition(repo, argument.ItemId );
            }
            finally
            {
                // Runs even when the lookup or the fetch throws, so the progress viewer is always
                // closed.
                monitor.Done();
            }
        }

        public virtual void WorkerCompletedGetDefintion(BuildDefinitionWrapper argument, BuildDefinition result,
                                                        bool isCanceled, Exception exception)
        {
            try
            {
                // After a cancellation, an error or a missing definition, both expanders stay
                // disabled.
                if (isCanceled || exception != null || result == null)
                {
                    RequestBuildDlg.SetBuildOptionsExpander(false);
                    RequestBuildDlg.SetBuildPropertiesExpander(false);
                    return;
                }

                // If the definition has no properties, the expanders keep the disabled state set
                // in the constructor.
                if (result.Properties != null)  //populate the Properties expander
                {
                    RequestBuildDlg.SetBuildOptionsExpander(true);
                    RequestBuildDlg.SetBuildPropertiesExpander(true);
                    RequestBuildDlg.PopulateProperties(result.Properties);
                    // The options expander is enabled and then collapsed, so in the base behaviour
                    // it stays hidden.
                    RequestBuildDlg.SetBuildOptionsExpanderVisibility(Visibility.Collapsed);
                }
            }
            catch (Exception)
            {
                // Any failure while populating leaves both expanders disabled instead of letting
                // the error escape the callback.
                RequestBuildDlg.SetBuildOptionsExpander(false);
                RequestBuildDlg.SetBuildPropertiesExpander(false);
            }
            finally
            {
                // Submit is re-evaluated on every path, whether the fetch succeeded or failed.
                SetSubmitButton();
            }
        }

        public virtual BuildPropertyData GetBuildPropertyData(BuildProperty buildProperty)
        {
            string bpValue = buildProperty.Value;
            // Copies all of the property's flags into the data, including kind, GenericEditAllowed
            // and Required.
            return new BuildPropertyData(buildProperty.Name, bpValue, buildProperty.Value, buildProperty.Description, buildProperty.Hidden, buildProperty.Kind, buildProperty.GenericEditAllowed, buildProperty.Required);
        }

        public virtual void RepoBrowseButtonClick(object sender, RoutedEventArgs routedEventArgs, BuildDefinitionWrapper defWrapper)
        {
            SetSubmitButton();
        }

        /// <summary>
        /// Intentionally empty in the base provider, so by default no workspace property is
        /// submitted.
        /// </summary>
        public virtual void AddBuildWorkspace(List<BuildPropertyData> modifiedProperties)
        {
            
        }
    }

}
