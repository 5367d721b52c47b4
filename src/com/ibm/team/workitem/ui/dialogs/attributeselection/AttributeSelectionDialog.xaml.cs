/*
 * Builds a dialog for entering one attribute's value, using an editor widget chosen from the
 * attribute's type string. The constructor parents the window to its owner, sets the title from
 * the label, and starts with the action button off. It then creates the widget, places it in the
 * grid and gives it focus. The widget's ValidValueEntered and InvalidValueEntered events switch
 * the action button on and off, so the action is only offered while the entered value is valid.
 * GetSelectedValue reads the widget's Value, or returns null when the type matched no widget.
 */
namespace com.ibm.team.workitem.ui.dialogs.attributeselection
{
    using System.Windows;

    using com.ibm.team.foundation.ui.dialogs;
    using com.ibm.team.foundation.ui.wpf;
    using com.ibm.team.workitem.ui.explorer.attributes;
    using com.ibm.team.workitem.ui.usercontrols;

    /// <summary>
    /// Interaction logic for AttributeSelectionDialog.xaml
    /// </summary>
    public partial class AttributeSelectionDialog : RTCDialog
    {
        /// <summary>
        /// Stays null when the attribute type matches none of the cases in InitializeUserControl.
        /// </summary>
        private AttributeWidget widget = null;

        public AttributeSelectionDialog(DependencyObject parent, Attribute attribute)
        {
            InitializeComponent();

            WPFUtil.ParentToWin32Window(parent, this);
            this.InitializeDialogControls(attribute);

            // Focus is given only when a widget was created for the attribute type.
            if (this.widget != null)
            {
                this.widget.SetFocus();
            }
        }

        private void InitializeDialogControls(Attribute attribute)
        {
            this.Title = attribute.Label;

            this.InitializeButtonPanel();
            this.InitializeUserControl(attribute);
        }

        private void InitializeButtonPanel()
        {
            this.ButtonPanel.SetActionHandler(this);
            // The action button stays off until the widget raises ValidValueEntered.
            this.ButtonPanel.EnableActionButton = false;
            this.ButtonPanel.EnableCancelButton = true;
        }

        private void InitializeUserControl(Attribute attribute)
        {
            switch (attribute.Type)
            {
                // All six text-like types, such as "html" or "tags", share the string widget.
                case "smallString":
                case "mediumString":
                case "string":
                case "mediumHtml":
                case "html":
                case "tags":
                     widget = new StringAttributeWidget(attribute);
                     break;
                case "integer":
                    widget = new IntegerAttributeWidget(attribute);
                    break;
                case "long":
                    widget = new LongAttributeWidget(attribute);
                    break;
                case "decimal":
                    widget = new DecimalAttributeWidget(attribute);
                    break;
                case "boolean":
                    widget = new BooleanAttributeWidget(attribute);
                    break;
                case "duration":
                    widget = new DurationAttributeWidget(attribute);
                    break;
                case "timestamp":
                    widget = new DateTimeAttributeWidget(attribute);
                    break;
            }

            // A type that matches no case leaves the grid empty and the action button off, so the
            // user can only cancel.
            if (widget != null)
            {
                widget.ValidValueEntered += new NoArgsEventHandler(EnableActionButton);
                widget.InvalidValueEntered += new NoArgsEventHandler(DisableActionButton);
                this.attributeWidgetGrid.Children.Add(widget);
            }
        }

        public void EnableActionButton()
        {
            this.ButtonPanel.EnableActionButton = true;
        }

        public void DisableActionButton()
        {
            this.ButtonPanel.EnableActionButton = false;
        }

        public string GetSelectedValue()
        {
            // Null when no widget exists, just as when the dialog never held an editor.
            return widget != null ? widget.Value : null;
        }
    }
}
