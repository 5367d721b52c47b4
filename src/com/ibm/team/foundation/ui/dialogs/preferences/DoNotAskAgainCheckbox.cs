using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.core.preferences;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.foundation.ui.dialogs.preferences {

    /// <summary>
    /// this class provides access to the store as well as a CheckBox for use in
    /// an dialog.
    /// </summary>
    public class DoNotAskAgainCheckbox
    {
        /// <summary>
        /// Used when a caller passes a null or empty preference file name.
        /// </summary>
        private const string DEFAULT_REPOSITORY_PREFS = "dialogstore.prefs";

        private const string KEY = "do_not_ask_again";
        private const string VAL_TRUE = "true";
        private const string VAL_FALSE = "false";

        private string message;
        private string messageTooltip;

        private readonly UserPreferences repositoryPreferences;
        private readonly UserPreference preference;
        private string key = KEY;


        /// <summary>
        /// Creates an instance of <see cref="DoNotAskAgainCheckbox"/>
        /// </summary>
        public DoNotAskAgainCheckbox(string storeName, string message, string preferenceFile, string prefKey, string msgTooltip)
        {
            if (String.IsNullOrEmpty(preferenceFile))
            {
                //  Use the default preference file
                preferenceFile = DEFAULT_REPOSITORY_PREFS;
            }

            this.message = message;
            messageTooltip = msgTooltip;

            // Replaces the default key even with null or empty, so a caller must pass a usable
            // key.
            key = prefKey;

            // A missing store is created at once with the flag false and saved, so later reads
            // always find a value.
            repositoryPreferences = UserPreferences.GetCurrentPreferences(preferenceFile);
            UserPreference[] storeArray = repositoryPreferences.GetPreferences(storeName);
            if (storeArray.Length == 0)
            {
                preference = new UserPreference(storeName);
                preference.Put(key, VAL_FALSE);
                repositoryPreferences.AddPreference(preference);
                repositoryPreferences.Save();
            }
            else
            {
                // Only the first preference with this store name is used; any further ones are
                // ignored.
                preference = storeArray[0];
            }
        }

        /// <summary>
        /// Creates a new <see cref="DoNotAskAgainCheckbox"/> 
        /// </summary>
        public DoNotAskAgainCheckbox(string storeName, string message, string preferenceFile)
        {
            // Same as the five-argument constructor but always uses the default key and has no
            // tooltip.
            if (preferenceFile == null || preferenceFile == "")
            {
                //  Use the default preference file
                preferenceFile = DEFAULT_REPOSITORY_PREFS;
            }

            this.message = message;
            repositoryPreferences = UserPreferences.GetCurrentPreferences(preferenceFile);
            UserPreference[] storeArray = repositoryPreferences.GetPreferences(storeName);
            if (storeArray.Length == 0)
            {
                preference = new UserPreference(storeName);
                preference.Put(key, VAL_FALSE);
                repositoryPreferences.AddPreference(preference);
                repositoryPreferences.Save();
            }
            else
            {
                preference = storeArray[0];
            }
        }

        /// <summary>
        /// Creates a new <see cref="DoNotAskAgainCheckbox"/> 
        /// </summary>
        public DoNotAskAgainCheckbox(string storeName, string message)
            : this(storeName, message, DEFAULT_REPOSITORY_PREFS)
        {
        }

        /// <summary>
        /// Reports the stored 'Do not show again' state.
        /// </summary>
        /// <returns>True if the stored value is VAL_TRUE, otherwise false</returns>
        public bool DoNotShowAgain()
        {
            // Compares exactly with "true"; a missing or differently cased value counts as false.
            return preference.Get(key) == VAL_TRUE;
        }

        /// <summary>
        /// Creates a dialog content (element inside a dialog) return the content to the calling dialog
        /// </summary>
        public FrameworkElement CreateDialogContent()
        {
            CheckBox supressedQuestionCheckbox = new CheckBox();
            // One handler serves both events and reads IsChecked, so check and uncheck each write
            // the matching value.
            supressedQuestionCheckbox.Checked += OnCheckboxChecked;
            supressedQuestionCheckbox.Unchecked += OnCheckboxChecked;
            supressedQuestionCheckbox.Content = message;
            if (!string.IsNullOrEmpty(messageTooltip))
            {
                supressedQuestionCheckbox.ToolTip = messageTooltip;
            }
            supressedQuestionCheckbox.Margin = new Thickness(0, 5, 0, 5);
            // The box always starts unchecked, whatever is stored, and setting it false here
            // raises no event.
            supressedQuestionCheckbox.IsChecked = false;

            return supressedQuestionCheckbox;
        }

        /// <summary>
        /// Handler for when check box is check or unchecked (used for preferences)
        /// </summary>
        private void OnCheckboxChecked(object sender, RoutedEventArgs evt)
        {
            CheckBox checkbox = sender as CheckBox;
            if (checkbox != null)
            {
                // An indeterminate state (null) is stored as false.
                string checkboxValue = checkbox.IsChecked == true ? VAL_TRUE : VAL_FALSE;
                SetPreference(checkboxValue);
            }
        }

        /// <summary>
        /// Save the value of the 'Do not show again' and store it in the dialog store file
        /// VAL_TRUE==> Do not show again
        /// VAL_FALSE ==> Dialog will be shown the next time
        /// </summary>
        public void SetPreference(string val)
        {
            // The value is put in memory first, so it takes effect for this session even if saving
            // fails; save errors are only traced.
            preference.Put(key, val);
            try
            {
                repositoryPreferences.UpdatePreference(preference);
                repositoryPreferences.Save();
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, "Problems saving the preference store: " + e);
            }
        }
    }
}
