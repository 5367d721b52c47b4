using System;
using System.Collections.Generic;
using com.ibm.team.foundation.notificationframework.preferences;
using System.ComponentModel;
using com.ibm.team.foundation.notificationframework.resources;
using com.ibm.team.foundation.notificationframework.internalimpl;

namespace com.ibm.team.foundation.notificationframework.model {
    /// <summary>
    /// View model for the filter settings of one selected trigger. With no selection the getters
    /// return defaults and IsConfigurationEnabled is false.
    /// </summary>
    internal class TriggerFilterViewModel : INotifyPropertyChanged {

        /// <summary>
        /// The selection is a <code>NotificationTrigger</code>
        /// </summary>
        private NotificationTrigger selection;
        
        /// <summary>
        /// minimum priority needed for the notification to appear, as index into <code>Priorities</code>
        /// </summary>
        public int MinPriority {
            get {
                if (selection != null) {
                    // Converts a stored priority to an index into Priorities, highest first. For
                    // example, priority 5 gives index 0 ("highest") and priority 1 gives index 4
                    // ("lowest").
                    return NotificationInfo.PRIORITY_HIGHEST - selection.MinPriority;
                }
                return 0;
            }
            set {
                // Values of -1 and below are ignored and leave the stored priority unchanged.
                // Otherwise the index is converted back: index 2 gives priority 3 (normal).
                if (selection != null && value > -1) {
                    selection.MinPriority = NotificationInfo.PRIORITY_HIGHEST - value;
                }
            }
        }

        /// <summary>
        /// regexp filter to apply on the notification
        /// </summary>
        public string TextFilter {
            get {
                // With no selection the text box shows an empty string rather than null.
                if (selection == null) {
                    return string.Empty;
                }
                return selection.TextFilter;
            }
            set {
                if (selection != null) {
                    selection.TextFilter = value;
                }
            }
        }

        /// <summary>
        /// Flag to specify if notification with severity <code>INFO</code> are to be shown, default: true
        /// </summary>
        public bool ShowInfo {
            get {
                // With no selection the flag reads as true.
                if (selection == null) {
                    return true;
                }
                return selection.ShowInfo;
            }
            set {
                selection.ShowInfo = value;
            }
        }

        /// <summary>
        /// Flag to specify if notification with severity <code>WARNING</code> are to be shown, default: true
        /// </summary>
        public bool ShowWarning {
            get {
                if (selection == null) {
                    return true;
                }
                return selection.ShowWarning;
            }
            set {
                selection.ShowWarning = value;
            }
        }

        /// <summary>
        /// Flag to specify if notification with severity <code>ERROR</code> are to be shown, default: true
        /// </summary>
        public bool ShowError {
            get {
                if (selection == null) {
                    return true;
                }
                return selection.ShowError;
            }
            set {
                selection.ShowError = value;
            }
        }

        /// <summary>
        /// List of Priorities stored as string for display on UI
        /// </summary>
        public List<string> Priorities {
            get {
                // The order must stay highest to lowest, because MinPriority treats the position
                // in this list as PRIORITY_HIGHEST minus the priority.
                return new List<string>() {
                                                NotificationResources.NotificationsPreferencesPage_HIGHEST, 
                                                NotificationResources.NotificationsPreferencesPage_HIGH, 
                                                NotificationResources.NotificationsPreferencesPage_NORMAL,
                                                NotificationResources.NotificationsPreferencesPage_LOW,
                                                NotificationResources.NotificationsPreferencesPage_LOWEST
                };
            }
        }

        /// <summary>
        /// Lis of <code>Notifier</code>'s currently active (remote as well as local)
        /// </summary>
        public List<Notifier> Notifiers {
            get {
                List<Notifier> notifiers = new List<Notifier>(1);
                
                // A null result gives an empty list.
                Notifier[] triggerReferences = NotificationManager.Instance.GetNotifier(true);
                if (triggerReferences != null) {
                    foreach (Notifier n in triggerReferences) {
                        notifiers.Add(n);
                    }
                }
               
                return notifiers;
            }
        }

        /// <summary>
        /// Flag indicates to enable disable filter configuration
        /// </summary>
        public bool IsConfigurationEnabled {
            get {
                return (selection != null);
            }
        }

        #region Methods
        /// <summary>
        /// Changes selection to the new <code>NotificationTrigger</code>
        /// </summary>
        /// <param name="trigger"></param>
        public void SelectionChanged(NotificationTrigger trigger) {
            // Raises a change for every bound property so the view rereads them from the new
            // trigger. A null trigger disables configuration.
            this.selection = trigger;
            NotifyPropertyChange();
        }
        /// <summary>
        /// Saves changes to the selection <code>NotificationTrigger</code>
        /// </summary>
        public void SaveTriggerChanges() {
            // Writes the selected trigger straight to the preference file. Does nothing when no
            // trigger is selected.
            SaveTriggerChanges(selection);
        }       

        private void SaveTriggerChanges(NotificationTrigger trigger) {
            if (trigger != null) {
                NotificationPreferenceManager.Instance.SaveTrigger(trigger);
            }
        }

        private void NotifyPropertyChange() {
            OnPropertyChanged("ShowInfo");
            OnPropertyChanged("ShowWarning");
            OnPropertyChanged("ShowError");
            OnPropertyChanged("IsConfigurationEnabled");
            OnPropertyChanged("ShowInfo");
            OnPropertyChanged("MinPriority");
            OnPropertyChanged("TextFilter");
        }
        #endregion

        #region INotifyPropertyChanged implementation
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(String propertyName) {
            if (PropertyChanged != null) {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
