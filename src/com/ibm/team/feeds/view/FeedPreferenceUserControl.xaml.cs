/*
 * Edits one feed channel's settings in a form. The constructor copies the channel's values into
 * the text boxes and check boxes. Change handlers validate the numeric boxes while the user types
 * and report any error through UpdateMessage. UpdateMessage enables or disables the parent's
 * action button through the EnableButtonPanel callback. When a box loses focus, a bad number is
 * clamped or restored from the channel. ReadInput later writes the form into a channel. It parses
 * the numeric boxes with Int32.Parse, so it throws if their text is not a whole number.
 */
using com.ibm.team.feeds.impl;
using com.ibm.team.feeds.resources;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.feeds.model;
using Microsoft.VisualStudio.Shell;
using com.ibm.team.feeds.teamdashboard;

namespace com.ibm.team.feeds.view
{
    /// <summary>
    /// Interaction logic for FeedPreferenceUserControl.xaml
    /// </summary>
    public partial class FeedPreferenceUserControl : UserControl
    {
        //Used to enable or disable action button in the parent container
        public delegate void EnableButtonPanel(bool isEnabled);
        public delegate void PerformAction();
        public delegate void CancelAction();
        


        private DependencyObject parent;
        /// <summary>
        /// Static, so every instance and the Feed property share whichever channel was last passed
        /// to a constructor.
        /// </summary>
        private static Channel channel;
        private string error = string.Empty;
        /// <summary>
        /// Smallest update interval accepted, in the unit the interval box shows. Values below it
        /// are rejected while typing and on losing focus.
        /// </summary>
        private const int MIN_INTERVAL = 180;
        private const int MIN_ITEMS_LIMIT = 0;
        private const int MIN_AGE_LIMIT = 0;
        /// <summary>
        /// Ceiling for every numeric box. On losing focus, a larger value, or text that overflows
        /// int, is replaced with this.
        /// </summary>
        private const int MAX_LIMIT = 9999;

        /// <summary>
        /// Holds the chosen color from the click handler until ReadInput. PaintColorPickerButton
        /// seeds it with the channel color, so an untouched picker writes the original color back.
        /// </summary>
        private System.Windows.Forms.ColorDialog colorPicker;

        public static Channel Feed
        {
            get
            {
                return channel;
            }
        }

        /// <summary>
        /// Called by UpdateMessage with true when the error message is empty and false otherwise.
        /// </summary>
        private readonly EnableButtonPanel EnableActionButton;
        

        public FeedPreferenceUserControl(DependencyObject parent, Channel channel, EnableButtonPanel enableActionButton)
        {
            this.parent = parent;
            // Overwrites the shared static channel before any handler can read it.
            FeedPreferenceUserControl.channel = channel;
            this.InitializeComponent();
            this.EnableActionButton = enableActionButton;

            colorPicker = new System.Windows.Forms.ColorDialog();

            this.tbox_link.Text = channel.getUrl();
            this.tbox_title.Text = channel.getTitle();
            this.tbox_max_age.Text = channel.getAgeLimit().ToString();
            this.tbox_max_items.Text = channel.getItemLimit().ToString();

            this.checkbox_auto_update.IsChecked = channel.IsAutoUpdate;
            this.checkbox_need_authentication.IsChecked = channel.ExternalAuthenticationNeeded;
            this.tbox_username.Text = channel.Username;
            this.tbox_password.Password = channel.Password;

            this.PaintColorPickerButton();

            // A positive stored interval is multiplied by 60 and a negative one is negated into
            // the unit the box shows. For example, 5 shows 300, -600 shows 600 and 0 shows 0.
            // ReadInput saves the box value negated, so edited channels keep the negative form.
            int updateInterval = 0; 
            if (channel.getUpdateInterval() > 0)
            {
                updateInterval = channel.getUpdateInterval() * 60;
            }
            else if (channel.getUpdateInterval() < 0)
            {
                updateInterval = channel.getUpdateInterval() * -1;
            }

            this.tbox_update_interval.Text = updateInterval.ToString();
        }

        public static void LaunchFeedPreferenceDialog(DependencyObject parent, Channel channel)
        {
            FeedsPreferenceDialog dialog = new FeedsPreferenceDialog(parent, channel);
            WPFUtil.ShowModalDialog(dialog);
        }

        #region Private methods

        private void PaintColorPickerButton()
        {
            System.Drawing.Color c = channel.getColor();
            // Converts the System.Drawing color to a WPF color component by component, alpha
            // included.
            System.Windows.Media.Color backColor = System.Windows.Media.Color.FromArgb(c.A, c.R, c.G, c.B);
            button_color_picker.Background = new SolidColorBrush(backColor);
            this.colorPicker.Color = c;
        }

        #endregion

        #region Event Handlers

        private void OnColorPickerClick(object sender, EventArgs args)
        {
            // The dialog result is not checked. The button is repainted from whatever Color the
            // dialog holds afterwards.
            this.colorPicker.ShowDialog();
            System.Drawing.Color c = this.colorPicker.Color;
            System.Windows.Media.Color backColor = System.Windows.Media.Color.FromArgb(c.A, c.R, c.G, c.B);
            button_color_picker.Background = new SolidColorBrush(backColor);
        }

        private void OnUpdateIntervalChange(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Runs on every keystroke. For example "90" is below MIN_INTERVAL, so it gets the
                // too-low message and the action button is disabled.
                int interval = Int32.Parse(this.tbox_update_interval.Text);

                if (!ValidateInputUpdateInterval(interval))
                {
                    error = String.Format(FeedsResources.Interval_Too_Low, MIN_INTERVAL);
                }
                else
                {
                    error = string.Empty;
                }
            }
            catch(OverflowException oe)
            {
                // A number too large for int raises no message here. Losing focus later replaces
                // it with MAX_LIMIT.
                error = string.Empty;
            }
            catch (Exception)
            {
                // Empty or non-numeric text ends up here and shows the invalid-interval message.
                error = String.Format(FeedsResources.Invalid_Update_Interval, MIN_INTERVAL);
            }

            UpdateMessage(error);
        }

        private void OnMaxItemsChange(object sender, TextChangedEventArgs e)
        {
            try
            {
                int items = Int32.Parse(this.tbox_max_items.Text); 
                // A negative count is routed to the general catch so it gets the same message as
                // non-numeric text.
                if (items < MIN_ITEMS_LIMIT)
                {
                    throw new Exception(); //Throw exception to handle all exceptions the same way (refer to catch statement)
                    
                }
                else
                {
                    error = string.Empty;
                }
            }
            catch (OverflowException oe)
            {
                error = string.Empty;
            }
            catch (Exception)
            {
                // Shows the invalid-items message with MIN_ITEMS_LIMIT; the action button is
                // disabled.
                error = String.Format(FeedsResources.Invalid_Items_Limit, MIN_ITEMS_LIMIT);
            }

            UpdateMessage(error);
        }

        private void OnMaxAgeChange(object sender, TextChangedEventArgs e)
        {
            try
            {
                int maxAge = Int32.Parse(this.tbox_max_age.Text);
                // Same rule as the item box, but using the age limit and its own message.
                if (maxAge < MIN_AGE_LIMIT)
                {
                    throw new Exception(); //Throw exception to handle all exceptions the same way (refer to catch statement)
                    
                }
                else
                {
                    error = string.Empty;
                }
            }
            catch (OverflowException oe)
            {
                error = string.Empty;
            }
            catch (Exception)
            {
                error = String.Format(FeedsResources.Invalid_Age_Limit, MIN_AGE_LIMIT);
            }

            UpdateMessage(error);
        }

        /// <summary>
        /// Normalises a numeric box when it loses focus. Overflow, or a value over MAX_LIMIT,
        /// becomes 9999. Any other invalid text is restored from the channel. Afterwards the error
        /// is cleared, so the action button is enabled again.
        /// </summary>
        private void OnTextboxLostFocus(object sender, RoutedEventArgs e)
        {
            if (sender is TextBox)
            {
                TextBox tbox = (TextBox)sender;
                try
                {
                    int intTemp = Int32.Parse(tbox.Text); //Try to cast value of textbox.Text to .Net type based on the sender
                    
                    // Any negative value in any box is rejected here, because MIN_ITEMS_LIMIT is
                    // 0.
                    if (intTemp < MIN_ITEMS_LIMIT)
                    {
                        throw new Exception(); //Throw exception to handle all exceptions the same way (refer to catch statement)
                    }

                    if (tbox == tbox_update_interval) //In case of the sender was tbox_update_interval, check that entered value is within interval bounds
                    {
                        // Only the interval box has a lower bound. For example, 120 is restored
                        // from the channel, while 10000 passes this check and is then clamped to
                        // 9999.
                        if (!ValidateInputUpdateInterval(intTemp))
                        {
                            throw new Exception();
                        }
                    }

                    if (intTemp > MAX_LIMIT)
                    {
                        throw new OverflowException();
                    }
                }
                catch (OverflowException ex)
                {
                    // Also reached when Int32.Parse overflows, including very large negative text.
                    tbox.Text = Convert.ToString(MAX_LIMIT);
                }
                catch (Exception e1)
                { 
                    // The restored text comes from the channel, not from the previous box text.
                    // For the interval box it uses the same conversion as the constructor. A
                    // stored interval of 0 leaves tmpText empty.
                    string tmpText = string.Empty;

                    if (tbox == tbox_update_interval)
                    {
                        if (channel.getUpdateInterval() > 0)
                        {
                            tmpText = Convert.ToString( channel.getUpdateInterval() * 60);
                        }
                        else if (channel.getUpdateInterval() < 0)
                        {
                            tmpText = Convert.ToString(channel.getUpdateInterval() * -1);
                        }
                    }
                    else if (tbox == tbox_max_items)
                    {
                        tmpText = Convert.ToString(channel.getItemLimit());
                    }
                    else if (tbox == tbox_max_age)
                    {
                        tmpText = Convert.ToString(channel.getAgeLimit());
                    }

                    tbox.Text = tmpText;
                }
                
                // Cleared unconditionally: after the clamp or restore above, the box is treated as
                // valid.
                error = string.Empty;
                UpdateMessage(error);
            }
        }

        #endregion

        #region External methods for the compoment

        /// <summary>
        /// Copies the form into the given channel, one setting at a time. A field is only written
        /// when its check box enables it; otherwise only the flag is cleared and the old value
        /// stays. A parse failure throws part way through, leaving earlier settings already
        /// applied.
        /// </summary>
        public void ReadInput(Channel ch)
        {
            ch.setTitle(this.tbox_title.Text);
            ch.setUrl(this.tbox_link.Text);

            // Update Feed schedule.
            if (this.checkbox_auto_update.IsChecked == true)
            {
                ch.IsAutoUpdate = true;
                // Stored negated: a negative interval holds the box value directly, while the
                // constructor treats positive values as needing multiplication by 60.
                ch.setUpdateInterval(Int32.Parse(this.tbox_update_interval.Text) * -1);
            }
            else
            {
                ch.IsAutoUpdate = false;
            }


            // Loading on startup and explicit refresh are always set to opposite values.
            if (this.checkbox_refresh.IsChecked == true)
            {
                ch.IsLoadOnStartup = true;
                ch.setExplicitRefresh(false);
            }
            else
            {
                ch.IsLoadOnStartup = false;
                ch.setExplicitRefresh(true);
            }

            if (this.checkbox_limit_items.IsChecked == true)
            {
                ch.IsLimitItem = true;
                ch.setItemLimit(Int32.Parse(this.tbox_max_items.Text));
            }
            else
            {
                ch.IsLimitItem = false;
            }

            if (this.checkbox_limit_age.IsChecked == true)
            {
                ch.IsLimitAge = true;
                ch.setAgeLimit(Int32.Parse(this.tbox_max_age.Text));
            }
            else
            {
                ch.IsLimitAge = false;
            }

            if (this.checkbox_need_authentication.IsChecked == true)
            {
                ch.ExternalAuthenticationNeeded = true;
                // Credentials are taken only when authentication is checked; otherwise the channel
                // keeps its previous username and password.
                ch.Username = tbox_username.Text;
                ch.Password = tbox_password.Password;
            }
            else
            {
                ch.ExternalAuthenticationNeeded = false;
            }

            //Make sure that username & password are set
            ch.Username = (ch.Username == null) ? string.Empty : ch.Username;

            // Normalises the credentials: an empty username, or a null password, leaves the
            // password empty.
            if (ch.Username == string.Empty || ch.Password == null)
            {
                ch.Password = string.Empty;
            }

            // Reads the picker rather than the button, relying on the picker being seeded in the
            // constructor.
            System.Drawing.Color c = this.colorPicker.Color;
            ch.setColor(c);
        }

        #endregion

        #region Helper methods for frontend


        /// <summary>
        /// The message box doubles as the validity state. Any non-empty text disables the parent's
        /// action button and an empty string enables it.
        /// </summary>
        private void UpdateMessage(string message)
        {
            this.ErrorMessage.Text = message;
            if (string.IsNullOrEmpty(this.ErrorMessage.Text))
            {
                EnableActionButton(true);
            }
            else
            {
                EnableActionButton(false);
            }

            
        }

        /// <summary>
        /// True for MIN_INTERVAL or more; no upper bound is checked here.
        /// </summary>
        private bool ValidateInputUpdateInterval(int interval)
        {
            if (interval < MIN_INTERVAL)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// True when an age or item limit is removed, or raised while staying enabled. For example,
        /// an item limit of 50 changed to 100 gives true, while 100 changed to 50 gives false.
        /// </summary>
        private bool IsFullReloadOfFeedNeeded(Channel channel, Channel backupChannel)
        {
            if (channel.IsLimitAge == false && backupChannel.IsLimitAge == true) return true;
            if (channel.IsLimitAge == true && backupChannel.IsLimitAge == true && channel.getAgeLimit() > backupChannel.getAgeLimit()) return true;
            if (channel.IsLimitItem == false && backupChannel.IsLimitItem == true) return true;
            if (channel.IsLimitItem == true && backupChannel.IsLimitItem == true && channel.getItemLimit() > backupChannel.getItemLimit()) return true;

            return false;
        }

        #endregion

    }

    #region Exceptions

    /// <summary>
    /// Derives from OverflowException and adds no members, so a catch for OverflowException would
    /// also catch it.
    /// </summary>
    class LowerLimitOverflowException : OverflowException
    {
        public LowerLimitOverflowException() : base()
        {   
        }
    }

    class UpperLimitOverflowException : OverflowException
    {
        public UpperLimitOverflowException() : base()
        {
        }
    }
    #endregion
}
