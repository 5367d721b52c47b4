using System;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.workitem.query.rest.dto;
using com.ibm.team.workitem.ui.editors.presentation;

namespace com.ibm.team.workitem.ui.editors.widgets
{
    public partial class EditorTeamAreaWidget : UserControl, IWorkItemEditorWidget
    {
       
        public EditorTeamAreaWidget()
        {
            InitializeComponent();
        }

       

        #region IWorkItemEditorWidget Members

        /// <summary>
        /// Subscribing to events added.
        /// </summary>
        public void SubscribeToEvents()
        {
        }

        /// <summary>
        /// Unsubscribing to events of the control.
        /// </summary>
        public void UnSubscribeToEvents()
        {
        }

        


        /// <summary>
        /// Gets or sets the almost-parent host editor tab.
        /// </summary>
        public com.ibm.team.workitem.ui.editors.tabcontrols.IWorkItemEditorTab EditorTab { get; set; }

        /// <summary>
        /// teamArea/projectArea attribute Identifier
        /// </summary>
        public string AttributeIdentifier { get; set; }

        /// <summary>
        /// Gets or sets the ID of the widget.
        /// </summary>
        public string WidgetIdentifier { get; set; }

        /// <summary>
        /// Specifies whether the value of the control is modified by the user interaction.        
        /// </summary>
        public bool IsModified { get; set; }

        /// <summary>
        /// Specifies whether the teamArea is filled with any value .        
        /// </summary>
        public bool IsValueSet { get; set; }

        /// <summary>
        /// Gets or sets the TextBlock that contains the label for the control.
        /// </summary>
        public TextBlock LabelContainer { get; set; }

        /// <summary>
        /// Gets or sets the presentation control attribute for the widget.
        /// </summary>
        public DetailsAttribute ControlAttribute { get; set; }

        /// <summary>
        /// Gets or sets the MessageBoard control if any for the widget.
        /// </summary>
        public TextBlock MessageBoard { get; set; }

        /// <summary>
        /// Specifies whether the control has a valid value for the teamArea.
        /// It needs the teamArea to be a configured one.
        /// </summary>
        public bool HasValidValue
        {
            get
            {
                // A team area counts as valid only when its label text is non-blank; the project
                // area text plays no part in this check.
                return (null != this.teamAreaTextBlock) && (!String.IsNullOrWhiteSpace(this.teamAreaTextBlock.Text));
            }
        }

        /// <summary>
        /// Tells whether the label is horizontal or vertical
        /// </summary>
        public bool IsLabelOrientationHorizontal()
        {
            return true;
        }

        /// <summary>
        /// Always returns false for this control.
        /// </summary>
        /// <returns>False</returns>
        public bool HasIconDisplay()
        {
            return false;
        }

        /// <summary>
        /// Not used for this control
        /// </summary>
        /// <param name="context"></param>
        public virtual void SetWidgetDataContext(object context)
        {
        }


        /// <summary>
        /// Sets the current teamArea value
        /// </summary>
        /// <param name="value"></param>
        public virtual void SetWidgetCurrentValue(object value)
        {
            this.IsValueSet = false;
            
            // The value passed in is not used. New items show the attribute's default value, and
            // existing items show their stored value.
            value = EditorTab.GetEditorData().IsNewFlagOn ? EditorTab.GetEditorData().GetAtrributeDefaultValue("teamArea") : EditorTab.GetEditorData().GetworkItemAttributeValue("teamArea");
            if (value is UIItemDTO)
            {
                UIItemDTO dto = value as UIItemDTO;
                teamAreaTextBlock.Text = dto.Label;
                if (null != dto.Id)
                {
                    // IsValueSet is true if either the team area or the project area has an id, so
                    // a project area alone is enough to set it.
                    IsValueSet = true;
                }
            }

            value = EditorTab.GetEditorData().IsNewFlagOn ? EditorTab.GetEditorData().GetAtrributeDefaultValue("projectArea") : EditorTab.GetEditorData().GetworkItemAttributeValue("projectArea");
            if (value is UIItemDTO)
            {
                UIItemDTO dto = value as UIItemDTO;
                projectAreaBlock.Text = dto.Label;
                if (null != dto.Id)
                {
                    IsValueSet = true;
                }
            }
        }

        /// <summary>
        /// Not used for this control
        /// </summary>
        /// <param name="context"></param>
        public void SetWidgetModifiedValue(object context)
        {
            //Not supported.
        }

        /// <summary>
        /// Responsible to update the save data to the editor data on demand.
        /// </summary>
        public virtual void UpdateSaveDataInEditorTab()
        {

        }

        /// <summary>
        /// CleanUp any object or if everything is fine then leave the method empty.
        /// </summary>
        public void CleanUp()
        {
            UnSubscribeToEvents();
        }
        #endregion
    }
}
