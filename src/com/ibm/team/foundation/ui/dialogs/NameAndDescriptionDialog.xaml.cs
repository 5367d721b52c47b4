/*
 * Modal prompt for a name and an optional description, with its DataContext set to an
 * IValidateableInput. Validation errors or empty name text disable OK, and a successful update of
 * the bound source re-enables it. OK copies both boxes into Result and Description before closing.
 * Cancel sets both to null, so a null Result after the dialog closes means the user cancelled.
 */
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.ui.dialogs.validation;
using com.ibm.team.foundation.ui.wpf;

namespace com.ibm.team.foundation.ui.dialogs
{
    
    /// <summary>
    /// This is a dialog which asks the user for a validated name and
    /// an optional description.
    /// </summary>
    public partial class NameAndDescriptionDialog : Window
    {
        private string _name;
        private string _description;

        
        /// <summary>
        /// Constructor
        /// </summary>
        public NameAndDescriptionDialog(
            DependencyObject parent,
            string title,
            string message,
            string initialInput)
            : this(parent,title,message,new DefaultInput(initialInput))
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public NameAndDescriptionDialog(
            DependencyObject parent,
            string title,
            string message,
            IValidateableInput initialInput)
        {
            InitializeComponent();
            // With the string constructor this is a DefaultInput, whose error members always
            // return null, so that input never reports an error.
            DataContext = initialInput;

            _message.Text = message;
            Title = title;
            _inputBox.Focus();

            WPFUtil.ParentToWin32Window(parent, this);
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            _name = null;
            _description = null;
            Close();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            _name = _inputBox.Text;
            _description = _description_block.Text;
            Close();
        }

        /// <summary>
        /// Gets the selected Name.
        /// </summary>
        public string Result
        {
            get
            {
                return _name;
            }
        }
        
        public string Description
        {
            get
            {
                return _description;
            }
            
        }

        /// <summary>
        /// Shows the error content only when it is a string; any other content leaves the error box
        /// without text.
        /// </summary>
        private void _inputBox_Error(object sender, ValidationErrorEventArgs e)
        {
            OkButton.IsEnabled = false;
            if (e.Error != null)
                _errorBox.Text = e.Error.ErrorContent as string;
        }

        /// <summary>
        /// Runs after a value passes validation and reaches the source, clearing the error state
        /// set by _inputBox_Error.
        /// </summary>
        private void _inputBox_SourceUpdated(object sender, System.Windows.Data.DataTransferEventArgs e)
        {
            OkButton.IsEnabled = true;
            _errorBox.Text = string.Empty;
        }

        private void _inputBox_TargetUpdated(
            object sender,
            System.Windows.Data.DataTransferEventArgs e)
        {
            // Selects the whole text whenever the source pushes a value into the box, so typing
            // replaces the initial input.
            _inputBox.SelectionStart = 0;
            _inputBox.SelectionLength = _inputBox.Text.Length;
            
            
        }

        private void _inputBox_textChanged(object sender, TextChangedEventArgs e)
        {
            // This handler only disables OK. Re-enabling is left to _inputBox_SourceUpdated.
            if(string.IsNullOrEmpty(_inputBox.Text))
                OkButton.IsEnabled = false;

        }

        private void _description_textChanged(object sender, TextChangedEventArgs e)
        {
            // Tracks the description as it is typed; Cancel still resets it to null.
            _description = _description_block.Text;
        }
    }
}
