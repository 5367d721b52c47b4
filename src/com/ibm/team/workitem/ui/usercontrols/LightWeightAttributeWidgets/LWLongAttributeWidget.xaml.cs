/*
 * Edits a required long attribute in a text box, labelled with a " * " suffix. Each text change
 * checks Value with LongValidationRule and raises the valid or invalid event.
 */
using System.Windows.Controls;

using com.ibm.team.workitem.ui.explorer.attributes;
using com.ibm.team.workitem.ui.utils.validationrule;

namespace com.ibm.team.workitem.ui.usercontrols.LightWeightAttributeWidgets
{
	/// <summary>
	/// Interaction logic for LWLongAttributeWidget.xaml
	/// </summary>
	public partial class LWLongAttributeWidget : AttributeWidget
	{
		public LWLongAttributeWidget(Attribute attribute)
			: base(attribute)
		{
			this.InitializeComponent();
			this.longValue.DataContext = this;
			this.stringName.Content = attribute.Label + " * ";
		}

		public override void SetFocus()
		{
			this.longValue.Focus();
		}

		private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
		{
			if (LongValidationRule.IsValid(this.Value))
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
