/*
 * Edits a long-valued attribute in a text box, raising the valid or invalid event as
 * LongValidationRule judges Value on each change. Unlike the lightweight long widget, it leaves
 * the label text untouched.
 */
using System.Windows.Controls;

using com.ibm.team.workitem.ui.explorer.attributes;
using com.ibm.team.workitem.ui.utils.validationrule;

namespace com.ibm.team.workitem.ui.usercontrols
{
	/// <summary>
	/// Interaction logic for LongAttributeWidget.xaml
	/// </summary>
	public partial class LongAttributeWidget : AttributeWidget
	{
		public LongAttributeWidget(Attribute attribute)
			: base(attribute)
		{
			this.InitializeComponent();
			this.longValue.DataContext = this;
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
