/*
 * Edits a required integer attribute in a text box, labelled with a " * " suffix. Each text change
 * passes the widget's Value through IntegerValidationRule and raises the matching valid or invalid
 * event.
 */
using System.Windows.Controls;

using com.ibm.team.workitem.ui.explorer.attributes;
using com.ibm.team.workitem.ui.utils.validationrule;

namespace com.ibm.team.workitem.ui.usercontrols.LightWeightAttributeWidgets
{
	/// <summary>
	/// Interaction logic for LWIntegerAttributeWidget.xaml
	/// </summary>
	public partial class LWIntegerAttributeWidget : AttributeWidget
	{
		public LWIntegerAttributeWidget(Attribute attribute)
			: base(attribute)
		{
			this.InitializeComponent();
			this.integerValue.DataContext = this;
			this.stringName.Content = attribute.Label + " * ";
		}

		public override void SetFocus()
		{
			this.integerValue.Focus();
		}

		private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
		{
			if (IntegerValidationRule.IsValid(this.Value))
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
