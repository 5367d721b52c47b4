/*
 * Asks for one line of text under a given title and prompt, optionally prefilled. Clicking OK
 * copies the text into input and sets DialogResult true, which closes a modal window. If the
 * window is closed any other way, input stays null.
 */
namespace com.ibm.team.workitem.ui.dialogs.editorinputs {
    using System.Windows;

    using com.ibm.team.foundation.ui.dialogs;

    /// <summary>
    /// Interaction logic for StringInput.xaml
    /// </summary>
    public partial class StringInput : RTCWindow {
        public string input { get; private set; }
        
        public StringInput(string title, string inputMessage) {
   			InitializeComponent();
   			
   			this.Title = title;        
            this.InputLabel.Content = inputMessage;       
            this.InputTextBox.Focus();       
       }

       public StringInput(string title, string inputMessage, string initialValue) {
            InitializeComponent();

            this.Title = title;
            this.InputLabel.Content = inputMessage;
            this.InputTextBox.Text = initialValue;
            this.InputTextBox.Focus();
        }

   		private void PickerOKButton_Click(object sender, RoutedEventArgs e) {
            this.input = this.InputTextBox.Text;
            this.DialogResult = true;
        }
    }
}
