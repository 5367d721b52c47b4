/*
 * Edits a decimal attribute in a text box, re-checking the text with DecimalValidationRule on
 * every change and raising the valid or invalid event to match.
 */
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.workitem.ui.utils.validationrule;
using com.ibm.team.workitem.ui.explorer.attributes;

namespace com.ibm.team.workitem.ui.usercontrols
{
    /// <summary>
    /// Interaction logic for DecimalAttributeWidget.xaml
    /// </summary>
    public partial class DecimalAttributeWidget : AttributeWidget
    {
        public DecimalAttributeWidget(Attribute attribute)
            : base(attribute)
        {
            InitializeComponent();
            // Makes this widget the text box's data context, so bindings declared on the box
            // resolve against this widget's properties.
            decimalValueTextBox.DataContext = this;
        }

        public override void SetFocus()
        {
            decimalValueTextBox.Focus();
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (DecimalValidationRule.IsValid(decimalValueTextBox.Text))
            {
                RaiseValidValueEnteredEvent();
            }
            else
            {
                RaiseInvalidValueEnteredEvent();
            }
        }
    }
}
