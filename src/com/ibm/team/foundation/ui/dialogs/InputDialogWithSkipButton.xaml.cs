/*
 * Adds a Skip button to the base input dialog by appending it to the inherited button grid.
 * Clicking Skip closes the dialog with a null Result and sets IsSkipped, so callers tell Skip from
 * Cancel through that flag.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.repository.common;
using com.ibm.team.foundation.core;
using com.ibm.team.repository.client;
using com.ibm.team.foundation.core.data;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.foundation.ui.resources;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.core.exception;

namespace com.ibm.team.foundation.ui.dialogs
{
    public class InputDialogWithSkipButton : InputDialog
    {
        /// <summary>
        /// True only after Skip; Result is null for both Skip and Cancel, so this is what tells
        /// them apart.
        /// </summary>
        public bool IsSkipped;
        public InputDialogWithSkipButton(DependencyObject parent, String title, String message, String initialInput, string skipButtonlabel)
            : base(parent, title, message, initialInput)
        {
            // The base constructors have already run, so the grid exists and OK's initial enabled
            // state is set. Skip is never tied to validation and stays clickable while OK is
            // disabled.
            AddSkipButton(skipButtonlabel);
        }
        #region Skip button action
        private void AddSkipButton(String buttonText)
        {
            Button toggle = CreateButton(buttonText, this.SkipButtonClick);
            _buttonGrid.Children.Add(toggle);
        }

        /// <summary>
        /// Uses the same MinWidth and left margin as BasicMessageDialog buttons, so the row spacing
        /// matches.
        /// </summary>
        private Button CreateButton(String buttonText, RoutedEventHandler clickHandler)
        {
            Button toggle = new Button();
            toggle.Content = buttonText;
            toggle.Margin = new Thickness(5, 0, 0, 0);
            toggle.MinWidth = 68; // Standard size for buttons
            toggle.Click += clickHandler;
            return toggle;
        }

        private void SkipButtonClick(Object sender, RoutedEventArgs e)
        {
            // Clearing the result makes Skip return null, the same as Cancel.
            _dialogResult = null;
            IsSkipped = true;
            this.Close();
        }
        #endregion
    }
}
