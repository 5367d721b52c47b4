/*
 * Binds a hold, release or prompt lock policy for five operations (deliver, suspend, discard,
 * undo, resume) to three radio buttons per operation, reading and writing string fields on an
 * IAutoLockOptions data context. InitializeOptions copies the stored strings into the buttons.
 * UpdateSource copies the buttons back, along with the auto-lock checkbox state. Both do nothing
 * unless the DataContext is an IAutoLockOptions, so it must be set before either call.
 * RestoreDefaults changes only the buttons, so nothing is stored until UpdateSource runs. A radio
 * button's Checked handler raises ControlDirtyEvent so the host can mark its page modified.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.scm.common;

namespace com.ibm.team.scm.ui.usercontrols
{
    /// <summary>
    /// Interaction logic for LocksActionControl.xaml
    /// </summary>
    public partial class LocksActionControl : UserControl
    {
        /// <summary>
        /// Raised with the checked radio button as sender; it stays null until a handler
        /// subscribes, which is why FireControlDirtyEvent tests it first.
        /// </summary>
        public event System.EventHandler<EventArgs> ControlDirtyEvent;

        public LocksActionControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only ever makes the auto-lock checkbox visible; nothing here hides it again.
        /// </summary>
        public void SetEnableCheckBoxVisibilty()
        {
            this.EnableAutoLockcheckbox.Visibility = Visibility.Visible;
        }

        public void InitializeOptions()
        {
            // Runs only after DataContext has been set; for any other DataContext type the buttons
            // keep their current state.
            if (this.DataContext is IAutoLockOptions)
            {
                IAutoLockOptions autoLockOptions = this.DataContext as IAutoLockOptions;

                this.InitializeOptions(autoLockOptions.DeliverLockedAction, this.PromptOnDeliverRadioButton, this.HoldLocksOnDeliverRadioButton, this.ReleaseLocksOnDeliverRadioButton);
                this.InitializeOptions(autoLockOptions.SuspendLockedAction, this.PromptOnSuspendRadioButton, this.HoldLocksOnSuspendRadioButton, this.ReleaseLocksOnSuspendRadioButton);
                this.InitializeOptions(autoLockOptions.DiscardLockedAction, this.PromptOnDiscardRadioButton, this.HoldLocksOnDiscardRadioButton, this.ReleaseLocksOnDiscardRadioButton);
                this.InitializeOptions(autoLockOptions.UndoLockedAction, this.PromptOnUndoRadioButton, this.HoldLocksOnUndoRadioButton, this.ReleaseLocksOnUndoRadioButton);
                this.InitializeOptions(autoLockOptions.ResumeLockedAction, this.PromptOnResumeRadioButton, this.HoldLocksOnResumeRadioButton, this.ReleaseLocksOnResumeRadioButton);
            }
        }

        /// <summary>
        /// Maps one stored string onto one radio group: "hold" and "release" check their own
        /// buttons, and any other value, including null, "prompt" or a differently cased "Hold",
        /// checks the prompt button.
        /// </summary>
        private void InitializeOptions(string persistedLockedAction,
            RadioButton promptRadioButton, RadioButton holdLocksRadioButton, RadioButton releaseLocksRadioButton)
        {
            switch (persistedLockedAction)
            {
                case ("hold"):
                    {
                        holdLocksRadioButton.IsChecked = true;
                        break;
                    }
                case ("release"):
                    {
                        releaseLocksRadioButton.IsChecked = true;
                        break;
                    }
                default:
                    {
                        promptRadioButton.IsChecked = true;
                        break;
                    }
            }
        }

        /// <summary>
        /// Returns true in every case, even when the DataContext is not IAutoLockOptions and
        /// nothing was written.
        /// </summary>
        public bool UpdateSource()
        {
            if (this.DataContext is IAutoLockOptions)
            {
                IAutoLockOptions autoLockOptions = this.DataContext as IAutoLockOptions;

                autoLockOptions.DeliverLockedAction = this.UpdateSource(this.HoldLocksOnDeliverRadioButton, this.ReleaseLocksOnDeliverRadioButton);
                autoLockOptions.SuspendLockedAction = this.UpdateSource(this.HoldLocksOnSuspendRadioButton, this.ReleaseLocksOnSuspendRadioButton);
                autoLockOptions.DiscardLockedAction = this.UpdateSource(this.HoldLocksOnDiscardRadioButton, this.ReleaseLocksOnDiscardRadioButton);
                autoLockOptions.UndoLockedAction = this.UpdateSource(this.HoldLocksOnUndoRadioButton, this.ReleaseLocksOnUndoRadioButton);
                autoLockOptions.ResumeLockedAction = this.UpdateSource(this.HoldLocksOnResumeRadioButton, this.ReleaseLocksOnResumeRadioButton);
                autoLockOptions.EnableAutoLock = this.UpdateSourceforautoLock(this.EnableAutoLockcheckbox);

            }
            return true;
        }

        /// <summary>
        /// An indeterminate (null) IsChecked is stored as false.
        /// </summary>
        private bool UpdateSourceforautoLock(CheckBox EnableAutoLockcheckbox)
        {
            if (EnableAutoLockcheckbox.IsChecked != null)
                return (bool) EnableAutoLockcheckbox.IsChecked;
            return false;
        }

        /// <summary>
        /// The inverse of the InitializeOptions mapping: hold is tested first, so it wins if both
        /// are checked, and with neither checked the result is "prompt". For example, hold
        /// unchecked and release checked gives "release".
        /// </summary>
        private string UpdateSource(RadioButton holdLocksRadioButton, RadioButton releaseLocksRadioButton)
        {
            if (holdLocksRadioButton.IsChecked ?? false)
            {
                return "hold";
            }

            if (releaseLocksRadioButton.IsChecked ?? false)
            {
                return "release";
            }

            return "prompt";
        }

        /// <summary>
        /// Resets only the five prompt buttons; the auto-lock checkbox and the data context are
        /// left untouched.
        /// </summary>
        public void RestoreDefaults()
        {
            this.PromptOnDeliverRadioButton.IsChecked = true;
            this.PromptOnSuspendRadioButton.IsChecked = true;
            this.PromptOnDiscardRadioButton.IsChecked = true;
            this.PromptOnUndoRadioButton.IsChecked = true;
            this.PromptOnResumeRadioButton.IsChecked = true;
        }

        private void FireControlDirtyEvent(object sender)
        {
            if (ControlDirtyEvent != null)
            {
                // A fresh EventArgs is created on each call, and the sender is passed through
                // unchanged.
                ControlDirtyEvent(sender, new EventArgs());
            }
        }

        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            this.FireControlDirtyEvent(sender);
        }
    }
}
