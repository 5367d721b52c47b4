/*
 * Shows a modal dialog for editing one existing build property, where the name, description and
 * hidden flag are read-only and only the value may change. The constructor fills the controls from
 * the given BuildPropertyData. For workspace-kind or hidden properties it makes the value box
 * read-only and routes editing through a button to a picker or a hidden-value input dialog. Those
 * editors keep the real value in internalPropertyValue while the text box shows a display string.
 * OK stays disabled until the visible text changes to something non-empty, and GetEditedProperty
 * then builds a new BuildPropertyData marked MODIFY.
 */
namespace com.ibm.team.build.ui
{
    using System;

    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using com.ibm.team.build.client.wrappers;
    using com.ibm.team.repository.common;

    using com.ibm.team.build.data;
    using System.Windows.Forms;
    using System.Windows.Forms.Layout;
    using com.ibm.team.foundation.ui.wpf;
    using com.ibm.team.build.util;
    using com.ibm.team.build.resources;

    using static com.ibm.team.build.menucontributions.RequestBuildProvider;

    /// <summary>
    /// Interaction logic for PropertyEditor.xaml
    /// </summary>
    public partial class EditBuildProperty : BuildPropertyEditor
    {
        /// <summary>
        /// Becomes the property's internal value. The external editors fill it, or
        /// GetEditedProperty copies it from the text box when no external editor is used.
        /// </summary>
        private string internalPropertyValue;
        private readonly BuildPropertyData bpData;
        private readonly ITeamRepository repository;
        /// <summary>
        /// True when the value box is read-only and internalPropertyValue is kept by
        /// EditWorkspaceProperty or EditHiddenProperty instead of the text box.
        /// </summary>
        private readonly Boolean externalEditorExists;

        public EditBuildProperty(DependencyObject parent, ITeamRepository repository, BuildPropertyData bpData)
        {
            InitializeComponent();
            WPFUtil.ParentToWin32Window(parent, this);
            this.repository = repository;
            this.bpData = bpData;


            initializePropertyName();
            initializePropertyValue();
            initializePropertyDescription();
            initializeHiddenAttribute();
            // Reset before the editor setup below, which may replace it with the stored internal
            // value or with an empty string.
            internalPropertyValue = null;

            // A property gets the workspace picker only if a repository was supplied, its kind
            // equals WORKSPACE_KIND, and BuildProvider.IsProprtyRichEditable accepts that kind.
            Boolean isWorkspaceProperty = ((repository != null) && BuildPropertyData.WORKSPACE_KIND.Equals(bpData.Kind)
                && BuildProvider.IsProprtyRichEditable(bpData.Kind));
            // A hidden workspace property gets the workspace picker rather than the hidden-value
            // input, though setPropertyValue still shows the hidden placeholder text for it.
            Boolean isHidden = bpData.Hidden && !isWorkspaceProperty;
            if (isWorkspaceProperty)
                initializeEditorForWorkspaceProperty();
                
            if( isHidden )
                initializeEditorForHiddenStringProperty();

            externalEditorExists = isHidden || isWorkspaceProperty;

            // initialize the input focus
            FocusManager.SetFocusedElement(this, this.buildPropertyCtrl.propValueText);

            // The handler is attached after the initial text is set, so filling the box in the
            // constructor leaves OK disabled.
            this.buildPropertyCtrl.propValueText.TextChanged += new TextChangedEventHandler(this.Text_TextChanged);
            this.okButton.IsEnabled = false;            
        }

        private void initializeEditorForHiddenStringProperty()
        {
            // Set to empty rather than null; EditHiddenProperty treats both as no value entered
            // yet.
            this.internalPropertyValue = string.Empty;
            this.buildPropertyCtrl.propValueText.IsReadOnly = true;

            this.buildPropertyCtrl.SetEditValueButtonVisibility(Visibility.Visible, true);
            this.buildPropertyCtrl.SetEditValueButtonActionHandler( new RoutedEventHandler(this.EditHiddenProperty));
        }

        private void initializeEditorForWorkspaceProperty()
        {
            this.internalPropertyValue = this.bpData.InternalValue;
            this.buildPropertyCtrl.propValueText.IsReadOnly = true;

            this.buildPropertyCtrl.SetEditValueButtonVisibility(Visibility.Visible, true);
            this.buildPropertyCtrl.SetEditValueButtonActionHandler(new RoutedEventHandler(this.EditWorkspaceProperty));
        }

        private void initializeHiddenAttribute()
        {
            this.buildPropertyCtrl.propHidden.IsChecked = this.bpData.Hidden;
            this.buildPropertyCtrl.propHidden.IsEnabled = false; // can not be edited as it is set by system
        }

        private void initializePropertyName()
        {
            this.buildPropertyCtrl.propNameText.IsReadOnly = true; // can not be edited as it is set by system
            this.setPropertyName(bpData.Name);
        }

        private void initializePropertyValue()
        {
            this.setPropertyValue(bpData.Value, bpData.Hidden);
        }

        private void initializePropertyDescription()
        {
            this.buildPropertyCtrl.propDescriptionText.IsReadOnly = true; // can not be edited as it is set by system
            this.setPropertyDescription(bpData.Description);
        }

        private void setPropertyDescription(String description)
        {
            this.buildPropertyCtrl.propDescriptionText.Text = description;
        }


        private void setPropertyValue(string value, Boolean isHidden)
        {
            if (isHidden)
            {                
                // The real value is never placed in the visible box; only the placeholder is
                // shown.
                this.buildPropertyCtrl.propValueText.Text = BuildPropertyData.DEFAULT_HIDDEN_VALUE; 
            }
            else
                this.buildPropertyCtrl.propValueText.Text = value;
        }

        private void setPropertyName(string name)
        {
            this.buildPropertyCtrl.propNameText.Text = name;
        }

        private void EditWorkspaceProperty(Object sender, RoutedEventArgs e)
        {
            String configName, internalValueRepresentation;
            // The result is applied only when both out values are non-null; otherwise the dialog
            // stays unchanged.
            BuildProvider.GetPropertyFromUser(this,
                                 this.repository,
                                 out configName, out internalValueRepresentation); 

            if ((configName != null) && (internalValueRepresentation != null))
            {
                // The chosen configuration name becomes the stored internal value, while the
                // representation string becomes the displayed text, or the placeholder if hidden.
                // Changing the text also fires Text_TextChanged.
                this.internalPropertyValue = configName;
                this.setPropertyValue(internalValueRepresentation, this.bpData.Hidden);
                this.SetDirty();
            }
        }

        private void EditHiddenProperty(object sender, RoutedEventArgs e)
        {
            // The second argument is true while no hidden value has been entered in this dialog,
            // for example on the first click after initializeEditorForHiddenStringProperty set it
            // to an empty string.
            InputHiddenPropValue inputHiddenText = new InputHiddenPropValue(this, String.IsNullOrEmpty(this.internalPropertyValue));
            WPFUtil.ShowModalDialog(inputHiddenText);
            // DialogResult is a nullable bool, and only an explicit true accepts the entered
            // value.
            if (inputHiddenText.DialogResult.HasValue && (Boolean)inputHiddenText.DialogResult)
            {
                this.internalPropertyValue = inputHiddenText.GetHiddenPropertyValue();
                SetDirty();
            }            
        }
           

        /// <summary>
        /// Looks at the visible text only, so for hidden properties it checks the placeholder text
        /// and not the entered value.
        /// </summary>
        private void SetDirty()
        {
            // the property editor does not support empty values, so value must not be empty ...
            this.okButton.IsEnabled = !String.IsNullOrEmpty(this.buildPropertyCtrl.propValueText.Text);
        }


        private void Text_TextChanged(Object sender, TextChangedEventArgs e)
        {
            this.SetDirty();
        }


        private void okButton_Click(Object sender, RoutedEventArgs e)
        {
            // Setting DialogResult to true closes the modal window and reports acceptance to the
            // caller.
            this.DialogResult = true;
        }


        public override BuildPropertyData GetEditedProperty()
        {
            // Without an external editor the visible text is the value, so it is also copied as
            // the internal value.
            if (! this.externalEditorExists)            
                this.internalPropertyValue = this.buildPropertyCtrl.propValueText.Text;
            
            // Builds a new object instead of changing bpData. Hidden and Kind are carried over
            // unchanged from the original, and the status marks it as modified.
            return new BuildPropertyData(this.buildPropertyCtrl.propNameText.Text,
                                         this.buildPropertyCtrl.propValueText.Text,
                                         this.internalPropertyValue,
                                         this.buildPropertyCtrl.propDescriptionText.Text,
                                         this.bpData.Hidden,
                                         this.bpData.Kind,
                                         null,
                                         null)
            {
                Status = BuildPropertyStatus.MODIFY
            };
            
        }
    }
}
