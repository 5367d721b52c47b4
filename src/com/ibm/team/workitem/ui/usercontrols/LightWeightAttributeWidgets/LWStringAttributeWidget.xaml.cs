/*
 * Edits a required string attribute in a text box that reports itself valid whenever its text is
 * non-empty.
 */
using System.Windows.Controls;

using com.ibm.team.workitem.ui.explorer.attributes;

namespace com.ibm.team.workitem.ui.usercontrols.LightWeightAttributeWidgets
{
	/// <summary>
	/// Interaction logic for LWStringAttributeWidget.xaml
	/// </summary>
	public partial class LWStringAttributeWidget : AttributeWidget
	{
		public LWStringAttributeWidget(Attribute attribute)
			: base(attribute)
		{
			this.InitializeComponent();
			this.stringName.Content = attribute.Label + " * ";
			// Only the exact, case-sensitive type "html" gets a multi-line box at least 50 units
			// high; every other type stays single-line.
			if (attribute.Type.Equals("html"))
			{
				this.stringValue.AcceptsReturn = true;
				this.stringValue.MinHeight = 50;
			}
			else
			{
				this.stringValue.AcceptsReturn = false;
			}
			this.stringValue.DataContext = this;
		}

		public override string Value
		{
			get
			{
				return this.stringValue.Text;
			}
		}

		public override void SetFocus()
		{
			this.stringValue.Focus();
		}

		private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
		{
			// Text made only of whitespace still counts as valid.
			if (!(string.IsNullOrEmpty(this.Value)))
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
