/*
 * Edits a required duration attribute in a text box, raising the valid or invalid event on each
 * text change.
 */
using System.Windows.Controls;

using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.workitem.ui.explorer.attributes;
using com.ibm.team.workitem.ui.utils.validationrule;

namespace com.ibm.team.workitem.ui.usercontrols.LightWeightAttributeWidgets
{
	/// <summary>
	/// Interaction logic for LWDurationAttributeWidget.xaml
	/// </summary>
	public partial class LWDurationAttributeWidget : AttributeWidget
	{
		public LWDurationAttributeWidget(Attribute attribute)
			: base(attribute)
		{
			this.InitializeComponent();
			this.durationValue.DataContext = this;
			this.stringName.Content = attribute.Label + " * ";
		}

		public override void SetFocus()
		{
			this.durationValue.Focus();
		}

		private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
		{
			// Unlike the numeric widgets, validation reads the text box directly rather than going
			// through Value.
			if (DurationValidationRule.IsValid(this.durationValue.Text))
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
