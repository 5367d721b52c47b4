/*
 * Shows a WPF message box built from an icon, a message and a caller-chosen set of
 * MessageBoxResult buttons, and reports which result ended it. The constructors chain into the
 * full one. That one builds the content and then seeds dialogResult with the close result, so
 * closing the window without a button still yields a value. InitializeContent converts the icon,
 * picks which button Escape maps to, and hands off to the overridable CreateButtons and
 * CreateButton. A click stores the button's Tag in dialogResult, closes the window, then raises
 * ButtonClickEvent carrying ModelessData.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Interop;
using com.ibm.team.foundation.ui.resources;
using com.ibm.team.foundation.ui.wpf;
using System.Drawing;
using System.Windows.Automation;
using com.ibm.team.repository.common.util;

namespace com.ibm.team.foundation.ui.dialogs
{
    public partial class BasicMessageDialog : Window
    {
        public static readonly MessageBoxResult[] OK = new MessageBoxResult[]
        {
            MessageBoxResult.OK
        };

        public static readonly MessageBoxResult[] OK_Cancel = new MessageBoxResult[]
        {
            MessageBoxResult.OK,
            MessageBoxResult.Cancel
        };

        /// <summary>
        /// InitializeContent compares against this preset by reference, so only this exact array
        /// instance makes No the Escape button; a new array holding Yes and No does not.
        /// </summary>
        public static readonly MessageBoxResult[] Yes_No = new MessageBoxResult[]
        {
            MessageBoxResult.Yes,
            MessageBoxResult.No
        };

        public static readonly MessageBoxResult[] Yes_No_Cancel = new MessageBoxResult[]
        {
            MessageBoxResult.Yes,
            MessageBoxResult.No,
            MessageBoxResult.Cancel
        };

        /// <summary>
        /// Immutable pair of the clicked result and the dialog's ModelessData at click time, handed
        /// to ButtonClickEvent subscribers.
        /// </summary>
        public class ButtonClickEventArgs : EventArgs
        {
            private MessageBoxResult result;
            private Object modelessData;

            public ButtonClickEventArgs(MessageBoxResult result, Object modelessData)
            {
                this.result  = result;
                this.modelessData = modelessData;
            }
            public MessageBoxResult Result
            {
                get { return this.result; }
            }
            public Object ModelessData
            {
                get { return this.modelessData; }
            }
        }

        /// <summary>
        /// Holds None only until the constructor overwrites it with closeResult; after that it
        /// holds closeResult or the result of the last clicked button.
        /// </summary>
        private MessageBoxResult dialogResult = MessageBoxResult.None;
        public event EventHandler<ButtonClickEventArgs> ButtonClickEvent;

        /// <summary>
        /// With no labels and no close result, this resolves to the params overload, so closing the
        /// window without clicking reports defaultButton.
        /// </summary>
        public BasicMessageDialog(DependencyObject parent, String dialogTitle, String message, Icon icon, MessageBoxResult[] buttons, MessageBoxResult defaultButton)
            : this(parent, dialogTitle, message, icon, buttons, defaultButton, null as String[])
        {
        }

        public BasicMessageDialog(DependencyObject parent, String dialogTitle, String message, Icon icon, MessageBoxResult[] buttons, MessageBoxResult defaultButton, MessageBoxResult closeResult)
            : this(parent, dialogTitle, message, icon, buttons, defaultButton, closeResult, null as String[])
        {
        }
        /// <summary>
        /// Uses defaultButton as the close result. A non-null buttonLabels needs at least one entry
        /// per button, since CreateButtons indexes it in step with buttons.
        /// </summary>
        public BasicMessageDialog(DependencyObject parent, String dialogTitle, String message, Icon icon, MessageBoxResult[] buttons, MessageBoxResult defaultButton, params String[] buttonLabels)
            : this(parent, dialogTitle, message, icon, buttons, defaultButton, defaultButton, buttonLabels)
        {
        }

        public BasicMessageDialog(DependencyObject parent, String dialogTitle, String message, Icon icon, MessageBoxResult[] buttons, MessageBoxResult defaultButton, MessageBoxResult closeResult, params String[] buttonLabels)
        {
            WPFUtil.ParentToWin32Window(parent, this);
            // InitializeComponent must run before InitializeContent, which writes to the named
            // XAML elements _message, _image and _buttonGrid.
            InitializeComponent();
            Title = dialogTitle;
            InitializeContent(message, icon, buttons, defaultButton, buttonLabels);
            _buttonGrid.MaxWidth = 560;
            // Set last, as the value Result returns if the window is closed without a button
            // click.
            dialogResult = closeResult;
        }

        private void InitializeContent(String message, Icon icon, MessageBoxResult[] buttons, MessageBoxResult defaultButton, String[] buttonLabels)
        {
            _message.Text = message;

            // icon.Handle is read directly, so icon must not be null; Int32Rect.Empty and empty
            // size options keep the icon's native size, which the image then takes on.
            BitmapSource iconSource = System.Windows.Interop.Imaging.CreateBitmapSourceFromHIcon(
                icon.Handle,
                System.Windows.Int32Rect.Empty,
                System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
            _image.Width = iconSource.Width;
            _image.Height = iconSource.Height;
            _image.Source = iconSource;

            // remove the default cancel button from the xaml
            _buttonGrid.Children.Clear();
            // Chooses the button whose IsCancel is set, so Escape clicks it: OK_Cancel and
            // Yes_No_Cancel keep Cancel, Yes_No uses No, and OK alone uses OK. If no button equals
            // the chosen value, no button answers Escape.
            MessageBoxResult cancelButton = MessageBoxResult.Cancel;
            if (buttons == Yes_No)
            {   // treat No as closed in this case
                cancelButton = MessageBoxResult.No;
            }
            if (buttons.Length == 1)
            {   // if there is only a single button, it must be treated as cancel
                cancelButton = buttons[0];
            }
            CreateButtons(buttons, defaultButton, cancelButton, _buttonGrid.Children, buttonLabels);
        }

        #region Additional API

        /// <summary>
        /// The clicked button's result, or the close result when the window was closed some other
        /// way.
        /// </summary>
        public MessageBoxResult Result
        {
            get
            {
                return dialogResult;
            }
        }

        /// <summary>
        /// Builds one button per entry, in order, and appends each to buttonContainer; label i goes
        /// with button i, and a null labels array gives every button its default label.
        /// </summary>
        protected virtual void CreateButtons(MessageBoxResult[] buttons, MessageBoxResult defaultButton, MessageBoxResult cancelButton, UIElementCollection buttonContainer, String[] buttonLabels)
        {
            for (int i = 0; i < buttons.Length; i++)
            {
                MessageBoxResult button = buttons[i];
                String buttonLabel = buttonLabels == null ? null : buttonLabels[i];
                Button windowsButton = CreateButton(button == defaultButton, button == cancelButton, button, buttonLabel);
                buttonContainer.Add(windowsButton);
            }
        }

        /// <summary>
        /// Wires the button to Button_Click and stores its MessageBoxResult in Tag, which
        /// Button_Click casts back. AccessText lets an underscore in the label mark an access key,
        /// and a null label falls back to GetButtonLabel.
        /// </summary>
        protected virtual Button CreateButton(bool isDefault, bool isCancel, MessageBoxResult buttonType, String buttonLabel)
        {
            Button windowsButton = new Button();
            windowsButton.Click += Button_Click;
            windowsButton.MinWidth = 68; // Standard size for buttons
            windowsButton.IsDefault = isDefault;
            windowsButton.Margin = new Thickness(5, 0, 0, 0);
            windowsButton.Tag = buttonType;
            windowsButton.IsCancel = isCancel;

            AccessText buttonContent = new AccessText();
            buttonContent.Visibility = Visibility.Visible;
            buttonContent.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            buttonContent.Text = buttonLabel ?? GetButtonLabel(buttonType);
            buttonContent.TextWrapping = System.Windows.TextWrapping.Wrap;
            windowsButton.Content = buttonContent;
            setAutomationId(windowsButton, buttonType);
            return windowsButton;
        }

        // somehow page that is using outer dialog will overwrite when the button's AutomationId didn't set
        private void setAutomationId(Button button, MessageBoxResult buttonType)
        {
            // For types not listed, such as None, id stays empty, so the automation id is just the
            // prefix.
            string id = "";
            switch (buttonType)
            {
                case MessageBoxResult.Yes:
                    id = "BasicMessageDialog_button_yes";
                    break;
                case MessageBoxResult.No:
                    id = "BasicMessageDialog_button_no";
                    break;
                case MessageBoxResult.OK:
                    id = "BasicMessageDialog_button_ok";
                    break;
                case MessageBoxResult.Cancel:
                    id = "BasicMessageDialog_button_cancel";
                    break;
            }
            AutomationProperties.SetAutomationId(button, "RtcNetUIUtils_" + id);
        }

        /// <summary>
        /// Places caller content in row 1, column 1 of _grid, with 5 units of space above it and 10
        /// below.
        /// </summary>
        public void SetDialogContent(FrameworkElement extraContent)
        {
            Thickness buttonMargin = new Thickness(0, 5, 0, 10);
            extraContent.Margin = buttonMargin;

            _grid.Children.Add(extraContent);
            System.Windows.Controls.Grid.SetColumn(extraContent, 1);
            System.Windows.Controls.Grid.SetRow(extraContent, 1);
        }

        /// <summary>
        /// Appends an element after the standard buttons without wiring Button_Click, so the caller
        /// handles its events and it never sets the result.
        /// </summary>
        protected void AddExtraButton(UIElement button)
        {
            this._buttonGrid.Children.Add(button);
        }
        #endregion

        /// <summary>
        /// Maps each button type to its localized label; None and any other value get the unknown
        /// label.
        /// </summary>
        public static String GetButtonLabel(MessageBoxResult buttonType)
        {
            switch (buttonType)
            {
                case MessageBoxResult.Yes:
                    return UiUtilsResources.BasicMessageDialog_button_yes;
                case MessageBoxResult.No:
                    return UiUtilsResources.BasicMessageDialog_button_no;
                case MessageBoxResult.OK:
                    return UiUtilsResources.BasicMessageDialog_button_ok;
                case MessageBoxResult.Cancel:
                    return UiUtilsResources.BasicMessageDialog_button_cancel;
                default:
                    return UiUtilsResources.BasicMessageDialog_button_unknown;
            }
        }

        /// <summary>
        /// Close runs before ButtonClickEvent, so subscribers find dialogResult already set and the
        /// window already closed. Senders that are not a Button are ignored.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;
            if (button != null)
            {
                dialogResult = (MessageBoxResult)button.Tag;
                Close();
                if (this.ButtonClickEvent != null)
                {
                    ButtonClickEvent(this, new ButtonClickEventArgs(this.dialogResult, this.ModelessData));
                }
            }
        }

        /// <summary>
        /// Arbitrary caller object, read at click time and passed back through
        /// ButtonClickEventArgs.
        /// </summary>
        public Object ModelessData { get; set; }       
    }
}
