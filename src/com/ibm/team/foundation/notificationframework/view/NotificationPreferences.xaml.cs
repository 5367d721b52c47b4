using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Data;
using com.ibm.team.foundation.notificationframework.model;
using com.ibm.team.foundation.ui;

namespace com.ibm.team.foundation.notificationframework.view
{
    /// <summary>
    /// User control with primary responsibility to display the notification preferences components (all the XAML child controls)
    /// The most important role of this control is to attach events to tree and lists.
    /// </summary>
    public partial class NotificationPreferences : UserControl
    {
        #region Fields
        /// <summary>
        /// ODP instance that holds notificationpreferencesviewmodel for events.
        /// </summary>
        private const string ODP_INSTANCE_KEY = "OdpInstance";

        /// <summary>
        /// ODP instance that holds triggerfilterviewmodel for triggers.
        /// </summary>
        private const string ODP_TRIGGER_CONFIGURATION_KEY = "TriggerFilterInstance";

        /// <summary>
        /// ViewModel class holding data to populate events.
        /// </summary>
        private NotificationPreferencesViewModel NotificationDataProvider;

        /// <summary>
        /// ViewModel class holding data to populate triggers.
        /// </summary>
        private TriggerFilterViewModel TriggerFilterDataProvider;

        private readonly object lockInstance = new object();
        #endregion

        #region Constructors
        /// <summary>
        /// User Control with primary responsibility to display notification preferences components (all the XAML child controls)
        /// The most important role of this control is to attach events to tree and lists.
        /// Let reference of data provider and its x:key is "OdpInstance". Currently this is scoped under UserControl.Resources
        /// </summary>
        public NotificationPreferences()
        {
            // InitializeComponent must run first, because it loads the UserControl.Resources that
            // hold the "OdpInstance" provider; called earlier, the lookup finds no resource and
            // the field stays null.
            InitializeComponent();
            NotificationDataProvider = GetNotificationDataProviderInstance();

            // The cache is discarded whenever the control is unloaded, so edits that were not
            // saved through SaveCachedChanges before then are lost.
            this.Unloaded += new RoutedEventHandler(NotificationPreferences_Unloaded);
        }

        void NotificationPreferences_Unloaded(object sender, RoutedEventArgs e)
        {
            // This line assumes the provider was found in the constructor; if it was not,
            // unloading throws.
            NotificationDataProvider.DiscardCache();
        }
        #endregion

        //  <TreeView Name="EventsTreeView" Grid.Row="1" BorderThickness="0" Grid.Column="0" SelectedItemChanged="OnEventSelectionChange" >
        private void OnEventSelectionChange(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (sender is TreeView)
            {
                TreeView tree = sender as TreeView;
                TreeItem selectedItem = tree.SelectedItem as TreeItem;
                if (selectedItem != null)
                {
                    // The provider is fetched again here if the constructor got null, and the
                    // result is stored so later events reuse it.
                    NotificationPreferencesViewModel vm = NotificationDataProvider ?? (NotificationDataProvider = GetNotificationDataProviderInstance());
                    if (vm != null)
                    {
                        // Only TreeItem selections reach the view model; a cleared selection or
                        // another item type is ignored.
                        vm.SelectionChanged(selectedItem);
                    }
                }
            }
        }

        
        // <ComboBox Name="PriorityComboBox" SelectionChanged="OnPrioritySelectionChange">
        
        private void OnPrioritySelectionChange(object sender, SelectionChangedEventArgs e)
        {
        }

        
        // <ListBox Name="NotificationListBox" SelectionMode="Single" SelectionChanged="OnTriggerNotificationChanged"> 
        

        private void OnTriggerNotificationChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender is ListBox)
            {
                ListBox list = sender as ListBox;

        
                // The trigger provider is fetched on first use and kept for later selection
                // changes.
                TriggerFilterViewModel vm = TriggerFilterDataProvider ?? (TriggerFilterDataProvider = GetTriggerFilterDataProviderInstance());
                

                if (vm != null)
                {
                    if ( list.SelectedItem != null )
                    {
                        if (list.SelectedItem is TriggerLabelProvider)
                        {
                                NotificationTrigger source = ((TriggerLabelProvider)list.SelectedItem).Handle;
                                // The trigger filter gets the cached copy of the trigger, not the
                                // original, so condition edits stay in the cache until they are
                                // saved or discarded.
                                NotificationTrigger handle = NotificationDataProvider.GetCacheCopyForTrigger(source);
                                
                                vm.SelectionChanged(handle);
                        }
                    }
                    else
                    {
                        // A cleared selection is passed on as null so the trigger filter view can
                        // reset itself.
                        vm.SelectionChanged(null);
                    }

                }
            }
        }
        


        #region DataProvider to access the Model
        /// <summary>
        /// This returns null when the resource is missing, is not an ObjectDataProvider, or its
        /// Data is not a NotificationPreferencesViewModel.
        /// </summary>
        private NotificationPreferencesViewModel GetNotificationDataProviderInstance()
        {
            NotificationPreferencesViewModel instance = null;
            if (this.Resources.Contains(ODP_INSTANCE_KEY))
            {
                ObjectDataProvider odp = this.Resources[ODP_INSTANCE_KEY] as ObjectDataProvider;
                if (odp != null)
                {
                    instance = odp.Data as NotificationPreferencesViewModel;
                }
            }
            return instance;
        }

        private TriggerFilterViewModel GetTriggerFilterDataProviderInstance()
        {
            TriggerFilterViewModel instance = null;
            // Presence is checked under the events key, while the value is read under the trigger
            // key.
            if (this.Resources.Contains(ODP_INSTANCE_KEY))
            {
                ObjectDataProvider odp = this.Resources[ODP_TRIGGER_CONFIGURATION_KEY] as ObjectDataProvider;
                if (odp != null)
                {
                    instance = odp.Data as TriggerFilterViewModel;
                }
            }
            return instance;
        }
        #endregion


        /// <summary>
        /// Saves the cached changes permanently to user preferences.
        /// </summary>
        public void SaveCachedChanges()
        {
            // Preferences are written only here; nothing in this control calls it, so the host
            // must call it before the control is unloaded.
            NotificationDataProvider.SaveCachedChanges();
        }
    }
}
