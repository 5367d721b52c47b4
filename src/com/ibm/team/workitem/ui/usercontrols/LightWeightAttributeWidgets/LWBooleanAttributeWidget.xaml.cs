/*
 * Lightweight boolean attribute editor with its own label, which shows the attribute's label
 * followed by an asterisk; Value is "True" only when the true button is checked, and checking
 * either button raises the valid-value event.
 */
using System.Windows;
using com.ibm.team.workitem.ui.explorer.attributes;

namespace com.ibm.team.workitem.ui.usercontrols.LightWeightAttributeWidgets
{
    /// <summary>
    /// Interaction logic for LWBooleanAttributeWidget.xaml
    /// </summary>
    public partial class LWBooleanAttributeWidget : AttributeWidget
    {
        public LWBooleanAttributeWidget(Attribute attribute)
            : base(attribute)
        {
            InitializeComponent();
            stringName.Content = attribute.Label + " * ";
        }

        public override string Value
        {
            get{ return trueValue.IsChecked == true ? bool.TrueString : bool.FalseString; }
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
