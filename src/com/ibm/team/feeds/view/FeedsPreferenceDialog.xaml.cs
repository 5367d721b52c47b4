/*
 * Modal dialog that hosts the preference control and saves its input into the channel. On the
 * action it clones the channel as a backup and lets the control write the form into the channel.
 * It flags a full reload when limits loosen and calls FeedHelper.EditChannel. On any exception it
 * restores fields from the backup. The control enables or disables the action button through the
 * EnableActionButton callback.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.feeds.model;
using com.ibm.team.feeds.resources;
using com.ibm.team.feeds.impl;
using com.ibm.team.foundation.ui.wpf;


namespace com.ibm.team.feeds.view
{
    /// <summary>
    /// Interaction logic for FeedsPreferenceDialog.xaml
    /// </summary>
    public partial class FeedsPreferenceDialog : com.ibm.team.foundation.ui.dialogs.RTCDialog
    {
        private DependencyObject parent;
        /// <summary>
        /// Static and shared with the Feed property. Each new dialog replaces it.
        /// </summary>
        private static Channel channel;
        private FeedPreferenceUserControl preferenceControl;
        private string error = string.Empty;

        public static Channel Feed
        {
            get
            {
                return channel;
            }
        }

        internal FeedsPreferenceDialog(DependencyObject parent, Channel channel)
        {
            this.parent = parent;
            FeedsPreferenceDialog.channel = channel;
            InitializeComponent();
            // Registers this dialog so the button panel calls PerformAction and CancelAction.
            buttonPanel.SetActionHandler(this);

            // Passes EnableActionButton as the callback, so the control's validation state drives
            // the action button.
            preferenceControl = new FeedPreferenceUserControl(parent, channel, EnableActionButton);

            ParentGrid.Children.Add(preferenceControl);
            base.Title = String.Format(FeedsResources.FeedPropertiesWindowTitle, channel.getTitle());
            WPFUtil.ParentToWin32Window(parent, this);
        }

        public static void LaunchFeedPreferenceDialog(DependencyObject parent, Channel channel)
        {
            FeedsPreferenceDialog dialog = new FeedsPreferenceDialog(parent, channel);
            WPFUtil.ShowModalDialog(dialog);
        }

        #region Actions

        public override void PerformAction()
        {
            //Save a backup of original settings
            Channel backupChannel = (Channel)((ChannelImpl)channel).Clone();

            try
            {
                // The backup is cloned before this call because ReadInput changes the channel in
                // place and may throw part way through.
                preferenceControl.ReadInput(channel);

                // A reload is flagged only when more items may now be kept. Tightening a limit
                // keeps the normal update.
                if (IsFullReloadOfFeedNeeded(channel, backupChannel))
                {
                    channel.ReloadAll = true;
                }
                
                FeedHelper.EditChannel(channel);
            }
            catch (Exception e)
            {
                // Reports the failure, then undoes whatever ReadInput or EditChannel had already
                // changed in the channel.
                com.ibm.team.foundation.ui.ExceptionHandler.Handle(FeedsResources.Feed_Error_Dialog_Title, FeedsResources.Error_Saving_Properties, e);
                Rollback(channel, backupChannel);
            }

            // Runs whether or not saving succeeded.
            base.PerformAction();
        }

        public override void CancelAction()
        {
            base.PerformAction();
        }

        /// <summary>
        /// Copies title, schedule, startup and refresh flags, limits and color back from the backup
        /// clone.
        /// </summary>
        private void Rollback(Channel ch, Channel backupChannel)
        {
            ch.setTitle(backupChannel.getTitle());
            ch.IsAutoUpdate = backupChannel.IsAutoUpdate;
            ch.setUpdateInterval(backupChannel.getUpdateInterval());
            ch.IsLoadOnStartup = backupChannel.IsLoadOnStartup;
            ch.setExplicitRefresh(backupChannel.isExplicitRefresh());
            ch.IsLimitItem = backupChannel.IsLimitItem;
            ch.setItemLimit(backupChannel.getItemLimit());
            ch.IsLimitAge = backupChannel.IsLimitAge;
            ch.setAgeLimit(backupChannel.getAgeLimit());
            ch.setColor(backupChannel.getColor());
        }

        private void EnableActionButton(bool isEnabled)
        {
            buttonPanel.EnableActionButton = isEnabled;;
        }
        #endregion

        /// <summary>
        /// Compares new settings with the backup. For example, turning the age limit off, or
        /// raising it from 7 to 14, returns true.
        /// </summary>
        private bool IsFullReloadOfFeedNeeded(Channel channel, Channel backupChannel)
        {
            if (channel.IsLimitAge == false && backupChannel.IsLimitAge == true) return true;
            if (channel.IsLimitAge == true && backupChannel.IsLimitAge == true && channel.getAgeLimit() > backupChannel.getAgeLimit()) return true;
            if (channel.IsLimitItem == false && backupChannel.IsLimitItem == true) return true;
            if (channel.IsLimitItem == true && backupChannel.IsLimitItem == true && channel.getItemLimit() > backupChannel.getItemLimit()) return true;

            return false;
        }

        
    }
}
