using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Automation;

namespace com.ibm.team.foundation.ui.dialogs
{
    /// <summary>
    /// Interaction logic for BasicMessageDialog.xaml
    /// </summary>
    public partial class BasicMessageDialog : Window
    {
        // Common button sets:
        public static readonly MessageBoxResult[] OK = {MessageBoxResult.OK};
        public static readonly MessageBoxResult[] OK_Cancel = {MessageBoxResult.OK, MessageBoxResult.Cancel};
        public static readonly MessageBoxResult[] Yes_No = {MessageBoxResult.Yes, MessageBoxResult.No};
        public static readonly MessageBoxResult[] Yes_No_Cancel = {MessageBoxResult.Yes, MessageBoxResult.No, MessageBoxResult.Cancel};

        private MessageBoxResult dialogResult;

        /// <summary>
        /// Event arguments for the button click event
        /// </summary>
        public class ButtonClickEventArgs : System.EventArgs
        {
            private MessageBoxResult result;
            private object modelessData;

            /// <summary>
            /// Create the event
            /// </summary>
            /// <param name="result">result of the button click</param>
            /// <param name="modelessData"> the object stashed in ModelessData on the dialog. This object must be stored on the modal dialog </param>
            public ButtonClickEventArgs(MessageBoxResult result, object modelessData)
            {
                this.result = result;
                this.modelessData = modelessData;
            }

            /// <summary>
            /// The result associated with the button pressed
            /// </summary>
            public MessageBoxResult Result
            {
                get
                {
                    return result;
                }
            }

            /// <summary>
            /// The object stashed in ModelessData on the dialog. For this to work this object must be stored on the modal dialog.
            /// </summary>
            public object ModelessData
            {
                get
                {
                    return modelessData;
                }
            }
        }

        /// <summary>
        /// Store client data for use in internal event handling
        /// </summary>
        public object ModelessData { get; set; }

        /// <summary>
        /// Event handler for button clicks when dialog is not modal
        /// </summary>
        public event System.EventHandler<ButtonClickEventArgs> ButtonClickEvent;

        /// <summary>
        /// create a dialog with specified buttons
        /// </summary>
        /// <param name="parent">parent dialog</param>
        /// <param name="dialogTitle">text for the dialog title</param>
        /// <param name="message">text to display to the user</param>
        /// <param name="icon">icon</param>
        /// <param name="buttons">dialog buttons to display</param>
        /// <param name="defaultButton">the button to be highlighted as default</param>
        public BasicMessageDialog(DependencyObject parent, string dialogTitle, string message, System.Drawing.Icon icon,
                                  MessageBoxResult[] buttons, MessageBoxResult defaultButton):
            this(parent, dialogTitle, message, icon, buttons, defaultButton, null)
        {
        }

        /// <summary>
        /// create a dialog with specified buttons
        /// </summary>
        /// <param name="parent">parent dialog</param>
        /// <param name="dialogTitle">text for the dialog title</param>
        /// <param name="message">text to display to the user</param>
        /// <param name="icon">icon</param>
        /// <param name="buttons">dialog buttons to display</param>
        /// <param name="defaultButton">the button to be highlighted as default</param>
        /// <param name="closeResult">the result to return when dialog is closed by clicking x at top right corner</param>
        public BasicMessageDialog(DependencyObject parent, string dialogTitle, string message, System.Drawing.Icon icon,
                                  MessageBoxResult[] buttons, MessageBoxResult defaultButton, MessageBoxResult closeResult)
            : this(parent, dialogTitle, message, icon, buttons, defaultButton, closeResult, null)
        {
        }

        /// <summary>
        /// create a dialog with specified buttons
        /// </summary>
        /// <param name="parent">parent dialog</param>
        /// <param name="dialogTitle">text for the dialog title</param>
        /// <param name="message">text to display to the user</param>
        /// <param name="icon">icon</param>
        /// <param name="buttons">dialog buttons to display</param>
        /// <param name="defaultButton">the button to be highlighted as default</param>
        /// <param name="buttonLabels">custom button labels</param>
        public BasicMessageDialog(DependencyObject parent, string dialogTitle, string message, System.Drawing.Icon icon,
                                  MessageBoxResult[] buttons, MessageBoxResult defaultButton, string[] buttonLabels):
                this(parent, dialogTitle, message, icon, buttons, defaultButton, defaultButton, buttonLabels)
        {
        }

        /// <summary>
        /// create a dialog with specified buttons
        /// </summary>
        /// <param name="parent">parent dialog</param>
        /// <param name="dialogTitle">text for the dialog title</param>
        /// <param name="message">text to display to the user</param>
        /// <param name="icon">icon</param>
        /// <param name="buttons">dialog buttons to display</param>
        /// <param name="defaultButton">the button to be highlighted as default</param>
        /// <param name="closeResult">the result to return when the dialog is closed by clicking the x in the right corner</param>
        /// <param name="buttonLabels">custom button labels</param>
        public BasicMessageDialog(DependencyObject parent, string dialogTitle, string message, System.Drawing.Icon icon,
                                  MessageBoxResult[] buttons, MessageBoxResult defaultButton, MessageBoxResult closeResult,
                                  string[] buttonLabels)
        {
            // The window is attached to its parent before the content is built, so it can center
            // on the owner.
            wpf.WPFUtil.ParentToWin32Window(parent, this);

            InitializeComponent();
            Title = dialogTitle;
            InitializeContent(message, icon, buttons, defaultButton, buttonLabels);

            // Set after the buttons are built; any button click overwrites it with its Tag, so
            // this value only survives when the window is closed without a button.
            dialogResult = closeResult;
        }

        /// <summary>
        /// create the dialog parts
        /// </summary>
        /// <param name="message">the question</param>
        /// <param name="icon">icon</param>
        /// <param name="buttons">button ids to display in dialog</param>
        /// <param name="defaultButton">default button id</param>
        /// <param name="buttonLabels">button labels to display</param>
        private void InitializeContent(string message, System.Drawing.Icon icon, MessageBoxResult[] buttons,
                                       MessageBoxResult defaultButton, string[] buttonLabels)
        {
            _message.Text = message;
            System.Windows.Media.Imaging.BitmapSource bitmap =
                System.Windows.Interop.Imaging.CreateBitmapSourceFromHIcon(icon.Handle, System.Windows.Int32Rect.Empty,
                                                                           System.Windows.Media.Imaging.BitmapSizeOptions.
                                                                               FromEmptyOptions());
            _image.Width = bitmap.Width;
            _image.Height = bitmap.Height;
            _image.Source = bitmap;

            // The XAML Cancel button is placeholder content and is removed, so only the requested
            // buttons appear.
            _buttonGrid.Children.Clear();

            MessageBoxResult cancelButton = MessageBoxResult.Cancel;
            // Reference comparison: only the shared Yes_No array maps Escape to No; an equal array
            // built elsewhere keeps Cancel.
            if (buttons == Yes_No) cancelButton = MessageBoxResult.No;
            // For a single button, Escape triggers that button, e.g. OK on an OK-only dialog.
            if (buttons.Length == 1) cancelButton = buttons[0];

            CreateButtons(buttons, defaultButton, cancelButton, _buttonGrid.Children, buttonLabels);

        }


        /// <summary>
        /// result of the dialog
        /// </summary>
        public MessageBoxResult Result
        {
            get { return dialogResult; }
        }


        /// <summary>
        /// create and add the button to the button pane 
        /// </summary>
        /// <param name="buttons">buttons to create</param>
        /// <param name="defaultButton">the button to be the dialog default</param>
        /// <param name="cancelButton">the button to be the cancel button</param>
        /// <param name="buttonContainer">container to hold the buttons</param>
        /// <param name="buttonLabels">labels corresponding to the button types in buttons, may be null</param>
        protected virtual void CreateButtons(MessageBoxResult[] buttons, MessageBoxResult defaultButton,
             MessageBoxResult cancelButton, UIElementCollection buttonContainer,
             string[] buttonLabels)
        {
            int i = 0;
            foreach (MessageBoxResult buttonType in buttons)
            {
                // buttonLabels, when given, is indexed in step with buttons and must be at least
                // as long, or an index exception is thrown.
                string label = buttonLabels == null ? null : buttonLabels[i];
                // If several entries equal the default or cancel result, each gets that flag.
                Button bb = CreateButton(buttonType == defaultButton, buttonType == cancelButton, buttonType, label);
                buttonContainer.Add(bb);
                i++;
            }
        }

        /// <summary>
        /// create and add the button to the button pane 
        /// </summary>
        /// <param name="isDefault">true if this is the default button</param>
        /// <param name="isCancel">true if this is the cancel button</param>
        /// <param name="buttonType">type of button</param>
        /// <param name="buttonLabel">button label to use, if null use the buttonType to determine the label.</param>
        /// <returns>the button created</returns>
        protected virtual Button CreateButton(bool isDefault, bool isCancel, MessageBoxResult buttonType, string buttonLabel)
        {
            Button button = new Button {  };   
            button.Click += Button_Click;
            button.MinWidth = 68;
            button.IsDefault = isDefault;
            button.Margin = new Thickness(5, 0, 0, 0);
            // The Tag carries the result that Button_Click reads back; every button wired to that
            // handler needs a MessageBoxResult tag, or the cast fails.
            button.Tag = buttonType;
            button.IsCancel = isCancel;
            if (buttonLabel == null)
                buttonLabel = GetButtonLabel(buttonType);
            button.Content = buttonLabel;
            setAutomationId(button, buttonType);
            return button;
        }

        private void setAutomationId(Button button, MessageBoxResult buttonType)
        {
            // Result types not listed leave the id empty, giving the bare prefix "RtcNetUIUtils_"
            // as the automation id.
            String id="";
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
        /// add a UI element to the dialog
        /// </summary>
        /// <param name="extraContent">to be added to this dialog</param>
        public void SetDialogContent(FrameworkElement extraContent)
        {
            Thickness margin = new Thickness(0, 5, 0, 10);
            extraContent.Margin = margin;
            _grid.Children.Add(extraContent);
            Grid.SetColumn(extraContent, 1);
            Grid.SetRow(extraContent, 1);
        }

        /// <summary>
        /// Allow subclasses to add an extra button to the dialog
        /// </summary>
        /// <param name="button"></param>
        protected void AddExtraButton(UIElement button)
        {
            // Added after the created buttons, so extra buttons appear rightmost.
            _buttonGrid.Children.Add(button);
        }

        /// <summary>
        /// get the label to display for the given button
        /// </summary>
        /// <param name="buttonType">button type</param>
        /// <returns>label string</returns>
        public static string GetButtonLabel(MessageBoxResult buttonType)
        {
            switch (buttonType)
            {
                case MessageBoxResult.Yes:
                    return com.ibm.team.foundation.ui.resources.UiUtilsResources.BasicMessageDialog_button_yes;

                case MessageBoxResult.No:
                    return com.ibm.team.foundation.ui.resources.UiUtilsResources.BasicMessageDialog_button_no;

                case MessageBoxResult.OK:
                    return com.ibm.team.foundation.ui.resources.UiUtilsResources.BasicMessageDialog_button_ok;

                case MessageBoxResult.Cancel:
                    return com.ibm.team.foundation.ui.resources.UiUtilsResources.BasicMessageDialog_button_cancel;
               
            }
            // Results other than Yes, No, OK and Cancel, such as None, get the unknown label.
            return com.ibm.team.foundation.ui.resources.UiUtilsResources.BasicMessageDialog_button_unknown;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;
            if (button != null)
            {
                dialogResult = (MessageBoxResult)button.Tag;
                // Close runs before the event, so listeners, which a modeless caller relies on,
                // see a dialog that is already closed, with its result set.
                Close();

                if (ButtonClickEvent != null)
                {
                    // ModelessData is read at click time, so it must be set before the user
                    // clicks.
                    ButtonClickEvent(this, new ButtonClickEventArgs(dialogResult, ModelessData));
                }
            }
        }
    }

}
