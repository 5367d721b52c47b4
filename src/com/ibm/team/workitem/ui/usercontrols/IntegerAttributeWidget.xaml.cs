/*
 * Edits an integer attribute in a text box, re-checking the text with IntegerValidationRule on
 * every change and raising the valid or invalid event to match.
 */
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.workitem.ui.utils.validationrule;
using com.ibm.team.workitem.ui.explorer.attributes;

namespace com.ibm.team.workitem.ui.usercontrols
{
    /// <summary>
    /// Interaction logic for IntegerAttributeWidget.xaml
    /// </summary>
    public partial class IntegerAttributeWidget : AttributeWidget
    {
        public IntegerAttributeWidget(Attribute attribute)
            : base(attribute)
        {
            InitializeComponent();
            // Makes this widget the text box's data context, so bindings declared on the box
            // resolve against this widget.
            integerValue.DataContext = this;
        }

        public override void SetFocus()
        {
            integerValue.Focus();
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (IntegerValidationRule.IsValid(integerValue.Text))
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
