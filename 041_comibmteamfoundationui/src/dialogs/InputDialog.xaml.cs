/*
 * Text-entry window that shows a caller's title and message and makes the caller's input object
 * the DataContext, whose validation errors reach _inputBox_Error. OK is enabled only while the
 * text is non-empty and has no validation error. Closing through OK stores the typed text in
 * Result, while Cancel leaves it null. Derived dialogs add their own buttons and write
 * _dialogResult themselves.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.ui.wpf;
using System.Windows.Data;
using System.Windows.Forms;
using com.ibm.team.foundation.ui.dialogs.validation;

namespace com.ibm.team.foundation.ui.dialogs {
    public partial class InputDialog : RTCWindow {

        #region Constructor

        /// <summary>
        /// A string initial value is wrapped in DefaultInput. After the chained constructor has
        /// run, OK starts enabled only for a non-empty string, so "" or null leaves it disabled.
        /// </summary>
        public InputDialog(DependencyObject parent, String title, String message, String initialInput)
            : this(parent, title, message, new DefaultInput(initialInput)) {
            if (!string.IsNullOrEmpty(initialInput)) {
                OkButton.IsEnabled = true;
            }
            else {
                OkButton.IsEnabled = false;
            }
        }

        public InputDialog(DependencyObject parent, String title, String message, IValidateableInput initialInput) {

            // InitializeComponent must run first so that the named controls used below exist.
            InitializeComponent();
            this.DataContext = initialInput;
            _message.Text = message;
            Title = title;
            _inputBox.Focus();
            WPFUtil.ParentToWin32Window(parent, this);
        }

        #endregion

        #region Event handlers

        private void CancelButton_Click(object sender, RoutedEventArgs e) {
            // Null, not an empty string, is what marks a cancelled dialog in Result.
            _dialogResult = null;
            Close();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e) {

            _dialogResult = _inputBox.Text;

            Close();
        }

        public string Result {
            get {
                return _dialogResult;
            }
        }

        /// <summary>
        /// It is protected so that derived dialogs, such as the skip variant, can clear it before
        /// closing.
        /// </summary>
        protected string _dialogResult;

        /// <summary>
        /// Added disables OK and shows the error content, but only when that content is a string;
        /// other types give null through the as cast. Removed re-enables OK and clears the message.
        /// </summary>
        private void _inputBox_Error(object sender, System.Windows.Controls.ValidationErrorEventArgs e) {

            switch (e.Action) {
                case ValidationErrorEventAction.Added:
                    OkButton.IsEnabled = false;
                    if (e.Error != null) {
                        _errorBox.Text = e.Error.ErrorContent as string;
                    }
                    break;
                case ValidationErrorEventAction.Removed:
                    OkButton.IsEnabled = true;
                    _errorBox.Text = string.Empty;
                    break;
            }
        }

        /// <summary>
        /// Whenever a new value is pushed into the text box, all of its text is selected so that
        /// typing replaces it.
        /// </summary>
        private void _inputBox_TargetUpdated(object sender, System.Windows.Data.DataTransferEventArgs e) {

            _inputBox.SelectionStart = 0;
            _inputBox.SelectionLength = _inputBox.Text.Length;
        }
        /// <summary>
        /// Runs after the validation handler on each edit and enables OK only for non-empty text
        /// that has no validation error.
        /// </summary>
        private void OnTextChanged(object sender, TextChangedEventArgs e) {
            if (!string.IsNullOrEmpty(_inputBox.Text) && !System.Windows.Controls.Validation.GetHasError(_inputBox)) {
                OkButton.IsEnabled = true;
            }
            else {
                OkButton.IsEnabled = false;
            }
        }

        #endregion
    }
}
