/*
 * Built entirely in code: a text box fills the form above a button row. OK and Cancel are the
 * form's accept and cancel buttons, and their DialogResult values close a form shown with
 * ShowDialog without click handlers. The caller reads TextValue afterwards.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace com.ibm.team.scm.ui.dialogs
{
    /// <summary>
    /// A Windows Forms dialog with a multi-line text box, shown by the property grid to edit a
    /// long text value. TextValue is the text in the box.
    /// </summary>
    public class MultiLineTextInputDialog : Form
    {
        private TextBox textBox;

        public MultiLineTextInputDialog()
        {
            textBox = new TextBox();
            textBox.Multiline = true;
            textBox.AcceptsReturn = true;
            textBox.ScrollBars = ScrollBars.Both;
            // Without wrapping, long lines scroll horizontally using the scroll bars set above.
            textBox.WordWrap = false;
            textBox.Dock = DockStyle.Fill;

            Button okButton = new Button();
            okButton.Text = "OK";
            okButton.DialogResult = DialogResult.OK;
            Button cancelButton = new Button();
            cancelButton.Text = "Cancel";
            cancelButton.DialogResult = DialogResult.Cancel;

            FlowLayoutPanel buttons = new FlowLayoutPanel();
            // Right-to-left flow puts the first added control at the right edge, so Cancel sits
            // rightmost with OK to its left.
            buttons.FlowDirection = FlowDirection.RightToLeft;
            buttons.Dock = DockStyle.Bottom;
            buttons.AutoSize = true;
            buttons.Controls.Add(cancelButton);
            buttons.Controls.Add(okButton);

            // The fill control is added before the bottom-docked panel because WinForms docks from
            // the end of the collection; reversed, the text box would cover the buttons.
            Controls.Add(textBox);
            Controls.Add(buttons);
            AcceptButton = okButton;
            CancelButton = cancelButton;
            ClientSize = new Size(400, 250);
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
        }

        public String TextValue
        {
            get { return textBox.Text; }
            set { textBox.Text = value; }
        }
    }
}
