/*
 * Shows an attribute as a required combo box whose choices come from the project area's
 * presentation properties, and reports each selection change as valid or invalid. The constructor
 * stores the project area before calling fillCombos, which needs it for the lookups.
 */
namespace com.ibm.team.workitem.ui.usercontrols.LightWeightAttributeWidgets
{
	using System.Windows.Controls;
	using com.ibm.team.foundation.ui;
	using com.ibm.team.process.common;
	using com.ibm.team.workitem.ui.explorer.attributes;
	using com.ibm.team.workitem.ui.utils.editableProperties;

	/// <summary>
	/// Interaction logic for LWComboAttributeWidget.xaml
	/// </summary>
	public partial class LWComboAttributeWidget : AttributeWidget
	{
		/// <summary>
		/// Read by fillCombos for both list lookups, so it must be assigned before that call.
		/// </summary>
		private ProjectAreaWorkingCopy projectarea;
		public LWComboAttributeWidget(Attribute attribute, ProjectAreaWorkingCopy projectArea)
			: base(attribute)
		{
			this.InitializeComponent();
			this.stringName.Content = attribute.Label + " * ";
			projectarea = projectArea;
			CustomComboBox.DataContext = this;
			fillCombos(attribute);
		}

		public override string Value
		{
			get
			{
				return CustomComboBox.SelectedValue.ToString();
			}
		}

		public override void SetFocus()
		{
			CustomComboBox.Focus();
		}
		private void CustomComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (CustomComboBox.SelectedItem != null)
			{
				RaiseValidValueEnteredEvent();
			}
			else
			{
				RaiseInvalidValueEnteredEvent();
			}
		}

		public void fillCombos(Attribute attribute)
		{
			System.Collections.Generic.List<SelectionListItem> fixedList = PresentationPropertiesMap.GetValueList(projectarea, attribute.Id);
			
			CustomComboBox.ItemsSource = fixedList;

			// When no list is keyed by the attribute id, the list keyed by the attribute type is
			// used instead.
			if (null == fixedList)
			{
				PresentationPropertiesMap.GetId(projectarea, attribute.Id, attribute.Type);
				fixedList = PresentationPropertiesMap.GetValueList(projectarea, attribute.Type);
			}
			CustomComboBox.ItemsSource = fixedList;
		}
	}
}
