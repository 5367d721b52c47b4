/*
 * Lets the user turn TLS 1.1 and TLS 1.2 on or off for the client, showing each option only where
 * the security manager reports support. The whole group is collapsed when neither version is
 * supported. The check box handlers copy the new state into the fields and raise
 * ControlDirtyEvent. Save stores only fields that differ from the preference and announces each
 * change through the core events mediator. Restore sets both fields and boxes to the default.
 * Initialize loads the fields from the stored preferences, so it runs before the user's edits
 * count.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.events;
using com.ibm.team.foundation.core.preferences.args;
using com.ibm.team.foundation.core.utils;

namespace com.ibm.team.foundation.ui.usercontrols
{
    /// <summary>
    /// Interaction logic for SecurityPreferencesControl.xaml
    /// </summary>
    public partial class SecurityPreferencesControl
    {
        /// <summary>
        /// The pending choice, which may differ from the stored preference until Save.
        /// </summary>
        private bool enableTls11;

        private bool enableTls12;

        public event EventHandler<EventArgs> ControlDirtyEvent;

        private void FireControlDirtyEvent(object sender)
        {
            if (ControlDirtyEvent != null)
            {
                ControlDirtyEvent(sender, new EventArgs());
            }
        }

        public SecurityPreferencesControl()
        {
            InitializeComponent();
        }

        public void Initialize()
        {
            SecurityManager securityManager = SecurityManager.Instance;
            // For an unsupported version, the field stays false and its check box keeps its
            // initial state.
            if (securityManager.IsTls11Supported)
            {
                enableTls11 = ClientEnvironment.CurrentPreferenceProvider.EnableTls11;
                EnableTls11CheckBox.IsChecked = this.enableTls11;
            }
            if (securityManager.IsTls12Supported)
            {
                enableTls12 = ClientEnvironment.CurrentPreferenceProvider.EnableTls12;
                EnableTls12CheckBox.IsChecked = this.enableTls12;
            }
            if (!securityManager.IsTls11Supported && !securityManager.IsTls12Supported)
            {
                SecurityGroupBox.Visibility = Visibility.Collapsed;
            }
        }

        public void Save()
        {
            // Support is checked again at save time. A field that matches the stored value causes
            // no write and no event, so saving unchanged settings notifies no one.
            if (SecurityManager.Instance.IsTls11Supported && enableTls11 != ClientEnvironment.CurrentPreferenceProvider.EnableTls11)
            {
                ClientEnvironment.CurrentPreferenceProvider.EnableTls11 = this.enableTls11;
                // The event reports the check box's nullable state, while the preference gets the
                // field that the handler derives from it.
                Tls11PreferenceEventArgs e = new Tls11PreferenceEventArgs
                {
                    IsTls11Enabled = EnableTls11CheckBox.IsChecked
                };
                CoreEventsMediator.DefaultInstance.OnSecurityPreferenceChanged(e);
            }
            if (SecurityManager.Instance.IsTls12Supported && enableTls12 != ClientEnvironment.CurrentPreferenceProvider.EnableTls12)
            {
                ClientEnvironment.CurrentPreferenceProvider.EnableTls12 = this.enableTls12;
                Tls12PreferenceEventArgs e = new Tls12PreferenceEventArgs
                {
                    IsTls12Enabled = EnableTls12CheckBox.IsChecked
                };
                CoreEventsMediator.DefaultInstance.OnSecurityPreferenceChanged(e);
            }
        }

        /// <summary>
        /// Sets both versions to the one DefaultTls value, whether or not they are supported.
        /// Nothing is stored until Save runs.
        /// </summary>
        public void Restore()
        {
            enableTls11 = ClientEnvironment.CurrentPreferenceProvider.DefaultTls;
            EnableTls11CheckBox.IsChecked = this.enableTls11;

            enableTls12 = ClientEnvironment.CurrentPreferenceProvider.DefaultTls;
            EnableTls12CheckBox.IsChecked = this.enableTls12;
        }

        private void OnEnableTls11StatusChange(object sender, RoutedEventArgs e)
        {
            // A null (indeterminate) check box counts as off.
            this.enableTls11 = EnableTls11CheckBox.IsChecked != null && (bool) EnableTls11CheckBox.IsChecked;
            FireControlDirtyEvent(this);
        }
        
        private void OnEnableTls12StatusChange(object sender, RoutedEventArgs e)
        {
            this.enableTls12 = EnableTls12CheckBox.IsChecked != null && (bool) EnableTls12CheckBox.IsChecked;
            FireControlDirtyEvent(this);
        }
    }
}
