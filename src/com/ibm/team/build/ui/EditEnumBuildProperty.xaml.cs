   /*
    * Dialog that edits a build property whose allowed values are listed inside its description.
    * The constructor fills the name, the description and the list box; the selection handler
    * enables OK; GetEditedProperty builds a new BuildPropertyData from the selected entry. An
    * empty allowed value is shown as a marker string and turned back into an empty string on the
    * way out.
    */
   using System.Windows;
using System.Windows.Controls;
using com.ibm.team.build.client.wrappers;
 using com.ibm.team.repository.common;
    
    namespace com.ibm.team.build.ui {
        /// <summary>
        /// Interaction logic for EditEnumBuildProperty.xaml
        /// </summary>
        public partial class EditEnumBuildProperty : BuildPropertyEditor {
            /// <summary>
            /// Marker shown in place of an empty value; a listed value that equals it also comes
            /// back empty.
            /// </summary>
            readonly private string _NONE_VALUE = "--None--";
            private readonly BuildPropertyData bpData;
            private string _internalValue = string.Empty;
    
            public EditEnumBuildProperty(
                DependencyObject parent, ITeamRepository repository, BuildPropertyData bpData) {
                InitializeComponent();
                
                this.bpData = bpData;
                propNameText.Text = bpData.Name;
                propDescriptionText.Text = bpData.Description;
                // Kept so GetEditedProperty can reuse a non-empty internal value instead of the
                // selection.
                _internalValue = bpData.InternalValue;
                PopulateValues(bpData.Description);
            }

            public override BuildPropertyData GetEditedProperty()
            {
              // Assumes an item is selected, which the selection handler requires before it
              // enables OK.
              string value = ConvertDisplayToPropValue(propValues.SelectedItem.ToString());
              // The internal value is kept unless null or empty, in which case it takes the chosen
              // value; the hidden flag and kind come from the original property.
              BuildPropertyData data = new BuildPropertyData(propNameText.Text, value,
                  string.IsNullOrEmpty(_internalValue)?value:_internalValue,
                  propDescriptionText.Text, bpData.Hidden, bpData.Kind, null, null);
              return data; 
            }

          private void PopulateValues(string _description)
            {
               _description = _description.Trim();
               
               // get the stuff between ( and )
              int startIndex = _description.IndexOf(BuildPropertyData.PULLDOWN_PROPERTY_START_DELIM);
              // The first start delimiter and the first end delimiter after it are used.
              int endIndex = startIndex == -1 ? -1
                  : _description.IndexOf(BuildPropertyData.PULLDOWN_PROPERTY_END_DELIM, startIndex + 1);
              
              // Without both delimiters the list stays empty, so no selection can enable OK.
              if (startIndex == -1 || endIndex == -1)
              {
                return;
              }
              
              // Takes only the text strictly between the delimiters: a start at 5 and an end at 9
              // give the three characters at 6 to 8.
              string enumString = _description.Substring(startIndex+1,endIndex - startIndex -1);
              enumString = enumString.Trim();
              
              // split using | separator 
              string[] values = enumString.Split(BuildPropertyData.PULLDOWN_PROPERTY_SEPARATOR_CHAR);
              if (values == null )
                {
                    return;
                }
                string value;
                foreach (string s in values) 
                {
                    // Each piece is trimmed first, so an empty piece, such as one from a trailing
                    // separator, appears as the marker.
                    value = ConvertPropToDisplayValue(s.Trim());

                    propValues.Items.Add(value);
                }
            }

          private string ConvertPropToDisplayValue(string propValue)
          {
              if (string.IsNullOrEmpty(propValue))
              {
                  return _NONE_VALUE;
              }
              return propValue;
          }

          private string ConvertDisplayToPropValue(string displayValue)
          {
              if (_NONE_VALUE.Equals(displayValue))
              {
                  return string.Empty;
              }
              return displayValue;
          }
          private void okButton_Click(object sender, RoutedEventArgs e)
          {
              DialogResult = true;
          }

          private void propValues_SelectionChanged(object sender, SelectionChangedEventArgs e)
          {
              okButton.IsEnabled = propValues.SelectedItem == null ? false : true; 
          }
    }
    }
