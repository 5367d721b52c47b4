/*
 * Edits a boolean attribute with two radio buttons; Value is "True" only when the true button is
 * checked and "False" otherwise, even when neither is checked, and checking either button raises
 * the valid-value event.
 */
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.workitem.ui.explorer.attributes;

namespace com.ibm.team.workitem.ui.usercontrols
{
    /// <summary>
    /// Interaction logic for BooleanAttributeWidget.xaml
    /// </summary>
    public partial class BooleanAttributeWidget : AttributeWidget
    {
        public BooleanAttributeWidget(Attribute attribute) : base(attribute)
        {
            InitializeComponent();
        }

        public override string Value
        {
            get { return trueValue.IsChecked == true ? bool.TrueString : bool.FalseString; }
        }

        public override void SetFocus()
        {
            falseValue.Focus();
        }

        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            RaiseValidValueEnteredEvent();
        }
    }
}
