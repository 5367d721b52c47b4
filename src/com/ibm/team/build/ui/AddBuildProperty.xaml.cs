using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using com.ibm.team.build.client.wrappers;
using com.ibm.team.foundation.ui.wpf;

namespace com.ibm.team.build.ui
{
    /// <summary>
    /// Interaction logic for AddBuildProperty.xaml
    /// </summary>
    public partial class AddBuildProperty : Window
    {
        /// <summary>
        /// Holds the real value while the hidden box is checked, because the text box then shows
        /// only the placeholder.
        /// </summary>
        private string internalPropertyValue;

        public AddBuildProperty(DependencyObject parent)
        {
            InitializeComponent();
            WPFUtil.ParentToWin32Window(parent, this);

            // OK stays disabled until both name and value are non-empty; see SetDirty.
            okButton.IsEnabled = false;

            FocusManager.SetFocusedElement(this, buildPropertyCtrl.propNameText);
            buildPropertyCtrl.propNameText.TextChanged += new TextChangedEventHandler(Text_TextChanged);
            buildPropertyCtrl.propValueText.TextChanged += new TextChangedEventHandler(Text_TextChanged);
            buildPropertyCtrl.propHidden.Checked += new RoutedEventHandler(propHidden_Checked);
            buildPropertyCtrl.propHidden.Unchecked += new RoutedEventHandler(propHidden_Unchecked);
        }

        private void propHidden_Unchecked(object sender, RoutedEventArgs e)
        {
            disableEditorForHiddenProperty();
        }

        private void propHidden_Checked(object sender, RoutedEventArgs e)
        {
            enableEditorForHiddenStringProperty();
        }

        /// <summary>
        /// The typed value is saved before the text box is overwritten, so unchecking hidden
        /// restores it.
        /// </summary>
        private void enableEditorForHiddenStringProperty()
        {
            // This value will be used if "checking off" hidden later			            
            internalPropertyValue = buildPropertyCtrl.propValueText.Text;
            buildPropertyCtrl.propValueText.IsReadOnly = true;

            // The empty string is ignored when hidden; the placeholder is shown instead.
            setPropertyValue("", true);
            buildPropertyCtrl.SetEditValueButtonVisibility(Visibility.Visible, true);
            buildPropertyCtrl.SetEditValueButtonActionHandler(new RoutedEventHandler(EditHiddenProperty));
        }

        private void disableEditorForHiddenProperty()
        {
            // for a hidden property checkbox we don't wanna blank out value field as it may come back
            setPropertyValue(internalPropertyValue, false);
            buildPropertyCtrl.propValueText.IsReadOnly = false;

            buildPropertyCtrl.SetEditValueButtonVisibility(Visibility.Collapsed, false);
            // Removing a new delegate instance works because delegates for the same method and
            // target compare equal.
            buildPropertyCtrl.RemoveEditValueButtonActionHandler(new RoutedEventHandler(EditHiddenProperty));
        }

        private void EditHiddenProperty(object sender, RoutedEventArgs e)
        {
            // The second argument tells the input dialog whether a value already exists.
            InputHiddenPropValue inputHiddenPropValue = new InputHiddenPropValue(this, string.IsNullOrEmpty(internalPropertyValue));

            WPFUtil.ShowModalDialog(inputHiddenPropValue);

            if (inputHiddenPropValue.DialogResult.HasValue && (bool)inputHiddenPropValue.DialogResult)
            {
                internalPropertyValue = inputHiddenPropValue.GetHiddenPropertyValue();
                // Even if there is an actual valid value - still set it to blank with Hidden tool tip
                setPropertyValue("", true);
                // The placeholder counts as a non-empty value, so OK can become enabled once a
                // hidden value is set.
                SetDirty();
            }
        }

        private void setPropertyValue(string value, bool isHidden)
        {
            if (isHidden)
            {
                buildPropertyCtrl.propValueText.Text = BuildPropertyData.DEFAULT_HIDDEN_VALUE;
            }
            else
            {
                buildPropertyCtrl.propValueText.Text = value;
            }
        }

        private void SetDirty()
        {
            // While hidden, this checks the placeholder rather than the real value.
            okButton.IsEnabled = !string.IsNullOrEmpty(buildPropertyCtrl.propNameText.Text) && !string.IsNullOrEmpty(buildPropertyCtrl.propValueText.Text);
        }

        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        public BuildPropertyData GetAddedProperty()
        {
            // IsChecked may be null for a three-state box; null is treated as not hidden.
            bool isHidden = buildPropertyCtrl.propHidden.IsChecked.HasValue && (bool)buildPropertyCtrl.propHidden.IsChecked;
            if (!isHidden)
            {
                // always saving the actual property value except when it is hidden
                // Example: If someone enters some actual value and then hidden as a checked thing
				// So we don't want to blank it out as we may come back to unhidden again
                internalPropertyValue = buildPropertyCtrl.propValueText.Text;
            }
            BuildPropertyData bhtdata = new BuildPropertyData(buildPropertyCtrl.propNameText.Text, internalPropertyValue, buildPropertyCtrl.propDescriptionText.Text, isHidden);
            // Marked NEW so the caller can tell added properties apart from existing ones.
            bhtdata.Status = BuildPropertyStatus.ADD;
            return bhtdata;
        }

        private void Text_TextChanged(object sender, TextChangedEventArgs e)
        {
            SetDirty();
        }
    }
}
