/*
 * Edits a required decimal attribute in a text box, labelled with a " * " suffix. On every text
 * change it checks the widget's Value with DecimalValidationRule and raises the valid or invalid
 * event.
 */
using System.Windows.Controls;

using com.ibm.team.workitem.ui.explorer.attributes;
using com.ibm.team.workitem.ui.utils.validationrule;

namespace com.ibm.team.workitem.ui.usercontrols.LightWeightAttributeWidgets
{
	/// <summary>
	/// Interaction logic for LWDecimalAttributeWidget.xaml
	/// </summary>
	public partial class LWDecimalAttributeWidget : AttributeWidget
	{
		public LWDecimalAttributeWidget(Attribute attribute)
			: base(attribute)
		{
			this.InitializeComponent();
			this.decimalValue.DataContext = this;
			this.stringName.Content = attribute.Label + " * ";
		}

		private void decimalValue_TextChanged(object sender, TextChangedEventArgs e)
		{
			if (DecimalValidationRule.IsValid(this.Value))
			{
				RaiseValidValueEnteredEvent();
			}
			else
			{
				RaiseInvalidValueEnteredEvent();
			}
		}

		public override void SetFocus()
		{
			this.decimalValue.Focus();
		}

	}
}
