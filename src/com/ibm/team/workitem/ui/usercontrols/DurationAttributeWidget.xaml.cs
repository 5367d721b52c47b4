/*
 * Edits a duration attribute in a text box, checked by DurationValidationRule on each text change,
 * raising the valid or invalid event to match.
 */
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.workitem.ui.utils.validationrule;
using com.ibm.team.workitem.ui.explorer.attributes;
using com.ibm.team.workitem.ui.resources;

namespace com.ibm.team.workitem.ui.usercontrols
{
    /// <summary>
    /// Interaction logic for DurationAttributeWidget.xaml
    /// </summary>
    public partial class DurationAttributeWidget : AttributeWidget
    {
        public DurationAttributeWidget(Attribute attribute)
            : base(attribute)
        {
            InitializeComponent();
            durationValue.DataContext = this;
            // The tooltip is set once here and stays the same whether the current text is valid or
            // not.
            durationValue.ToolTip = WorkItemUILibraryResources.DurationValidation_Tooltip;
        }

        public override void SetFocus()
        {
            durationValue.Focus();
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (DurationValidationRule.IsValid(durationValue.Text))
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
