/*
 * Prompts for one line of text, or several after EnableMultiline, and returns it through Result,
 * which stays null unless OK was clicked. The input object becomes the DataContext. Validation
 * errors reported on the input box disable OK and show the error text. When the bound value
 * reaches the box, all of it is selected so typing replaces it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.core.data;
using com.ibm.team.foundation.core;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.wpf;

using CoreResources = com.ibm.team.foundation.core.resources.CoreResources;
using com.ibm.team.foundation.ui.resources;
using System.Windows.Interop;
using com.ibm.team.foundation.ui.dialogs.validation;

namespace com.ibm.team.foundation.ui.dialogs
{
    public partial class InputDialog : RTCWindow
    {
        /// <summary>
        /// Null until OK is clicked; Cancel resets it to null.
        /// </summary>
        protected String _dialogResult;


        /// <summary>
        /// Runs after the delegated constructor has built the window, so OkButton exists here; OK
        /// starts disabled for a null or empty initial value.
        /// </summary>
        public InputDialog(DependencyObject parent, String title, String message, String initialInput)
            : this(parent, title, message, new DefaultInput(initialInput))
        {
            if (!String.IsNullOrEmpty(initialInput))
            {
                this.OkButton.IsEnabled = true;
            }
            else
            {
                this.OkButton.IsEnabled = false;
            }
        }

        public InputDialog(DependencyObject parent, String title, String message, IValidateableInput initialInput)
        {
            InitializeComponent();
            DataContext = initialInput;

            _message.Text = message;
            Title = title;
            _inputBox.Focus();
            WPFUtil.ParentToWin32Window(parent, this); 
        }

        public void EnableMultiline()
        {
            // Stretching the grid and box and switching SizeToContent to Manual lets the input
            // grow with the window instead of the window fitting its content.
            contentGrid.VerticalAlignment = _inputBox.VerticalAlignment = VerticalAlignment.Stretch;
            _inputBox.AcceptsTab = _inputBox.AcceptsReturn = true;
            this.SizeToContent = SizeToContent.Manual;
        }

        private void CancelButton_Click(Object sender, RoutedEventArgs e)
        {
            _dialogResult = null;
            this.Close();
        }

        private void OkButton_Click(Object sender, RoutedEventArgs e)
        {
            _dialogResult = this._inputBox.Text;
            this.Close();
        }

        public String Result
        {
            get
            {
                return _dialogResult;
            }
        }
     
        /// <summary>
        /// Added disables OK and shows ErrorContent when it is a string, otherwise the text becomes
        /// null and shows nothing. Removed re-enables OK and clears the error text.
        /// </summary>
        private void _inputBox_Error(object sender, ValidationErrorEventArgs e)
        {
            switch (e.Action)
            {
                case ValidationErrorEventAction.Added:
                    OkButton.IsEnabled = false;
                    if (e.Error != null)
                    {
                        _errorBox.Text = e.Error.ErrorContent as String;
                    }
                    break;
                case ValidationErrorEventAction.Removed:
                    OkButton.IsEnabled = true;
                    _errorBox.Text = String.Empty;
                    break;
            }
        }

        /// <summary>
        /// Selecting all text on each binding update lets the user overwrite the value by typing.
        /// </summary>
        private void _inputBox_TargetUpdated(object sender, System.Windows.Data.DataTransferEventArgs e)
        {
            _inputBox.SelectionStart = 0;
            _inputBox.SelectionLength = _inputBox.Text.Length;
        }

        /// <summary>
        /// Runs on every edit; OK is enabled only for a non-empty value without a validation error.
        /// </summary>
        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            if (!String.IsNullOrEmpty(this._inputBox.Text) && !Validation.GetHasError(this._inputBox))
            {
                this.OkButton.IsEnabled = true;
            }
            else
            {
                this.OkButton.IsEnabled = false;
            }
        }
    }
}
