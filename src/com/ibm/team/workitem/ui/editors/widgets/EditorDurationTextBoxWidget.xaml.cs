/*
 * Text-box widget that shows a duration-type work item attribute and returns the edited text for
 * saving. The editor tab pushes values in through SetWidgetDataContext, SetWidgetCurrentValue and
 * SetWidgetModifiedValue. Each of these detaches the TextChanged handler while it writes the box,
 * so loading a value does not look like a user edit. Typing sets IsModified and marks the tab
 * dirty. UpdateSaveDataInEditorTab then hands the text back to the tab and clears the flag.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using com.ibm.team.workitem.query.rest.dto;
using com.ibm.team.workitem.rest.dto;
using com.ibm.team.workitem.ui.editors.presentation;
using com.ibm.team.workitem.ui.editors.tabcontrols;
using com.ibm.team.workitem.ui.resources;

namespace com.ibm.team.workitem.ui.editors.widgets
{
    /// <summary>
    /// Interaction logic for EditorDurationTextBoxWidget.xaml
    /// </summary>
    public partial class EditorDurationTextBoxWidget : UserControl , IWorkItemEditorWidget
    {
        public EditorDurationTextBoxWidget()
        {
            InitializeComponent();
        }

        private void EditorDurationTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The handler can run before a tab is attached; in that case edits are neither flagged
            // nor reported.
            if(EditorTab != null)
            {
                IsModified = true;
                EditorTab.SetPageDirty(e);
            }
        }

        #region IWorkItemEditorWidget method overrides

        public void SubscribeToEvents()
        {
            EditorDurationTextBox.TextChanged += new TextChangedEventHandler(EditorDurationTextBox_TextChanged);
        }

        public void UnSubscribeToEvents()
        {
            EditorDurationTextBox.TextChanged -= new TextChangedEventHandler(EditorDurationTextBox_TextChanged);
        }

        public IWorkItemEditorTab EditorTab
        {
            get;
            set;
        }

        public string AttributeIdentifier
        {
            get;
            set;
        }

        public string WidgetIdentifier
        {
            get;
            set;
        }

        public bool IsModified
        {
            get;
            set;
        }

        public bool IsValueSet
        {
            get;
            set;
        }
        
        public TextBlock LabelContainer
        {
            get;
            set;
        }

        public DetailsAttribute ControlAttribute
        {
            get;
            set;
        }

        public TextBlock MessageBoard
        {
            get;
            set;
        }

        public bool HasValidValue
        {
            get
            {
                return (EditorDurationTextBox != null && !string.IsNullOrWhiteSpace(EditorDurationTextBox.Text));
            }
        } 

        public bool IsLabelOrientationHorizontal()
        {
            return true;
        }

        public bool HasIconDisplay()
        {
            return false;
        }
        public virtual void SetWidgetDataContext(object context)
        {
            // The detach and reattach around the write stop this programmatic text change from
            // marking the page dirty.
            UnSubscribeToEvents();
            var uiItemDTO = context as UIItemDTO;
            if (uiItemDTO != null)
            {
                 EditorDurationTextBox.Text = CalculateTimeSpent(uiItemDTO);
            }
            SubscribeToEvents();
        }


        public virtual void SetWidgetCurrentValue(object context)
        {
            UnSubscribeToEvents();
            var uiItemDTO = context as UIItemDTO;
            // Starts as set and drops to false only when the value matches the attribute's null
            // value. EditorTab must not be null here, because its editor data is read.
            IsValueSet = true;
            if (uiItemDTO != null)
            {
                EditorDurationTextBox.Text = CalculateTimeSpent(uiItemDTO);
                //if attribute value is null, we need to show validation error message.
                var attributeNullValue = WorkItemEditorPresentation.DefaultInstance.GetAttributeNullValue(AttributeIdentifier, EditorTab.GetEditorData().ProjectArea) as UIItemDTO;
                // A value whose label equals the project area's non-empty null-value label counts
                // as unset, so validation can report it.
                if ((attributeNullValue != null) &&!string.IsNullOrEmpty(attributeNullValue.Label) && attributeNullValue.Label == uiItemDTO.Label)
                {
                    IsValueSet = false;
                }
            }

            // A freshly loaded value is the baseline, so any pending edit flag is discarded.
            IsModified = false;
            SubscribeToEvents();
        }

        public void SetWidgetModifiedValue(object context)
        {
            UnSubscribeToEvents();
            var uiItemDTO = context as UIItemDTO;
            IsValueSet = true; 

            if(uiItemDTO != null)
            {
                EditorDurationTextBox.Text = CalculateTimeSpent(uiItemDTO);
                // Unlike the current-value path, a pushed modified value counts as an edit and
                // marks the page dirty, but only when the context is a UIItemDTO.
                IsModified = true;
                EditorTab.SetPageDirty(new System.EventArgs());
                //if attribute value is null, we need to show validation error message.
                var attributeNullValue = WorkItemEditorPresentation.DefaultInstance.GetAttributeNullValue(AttributeIdentifier, EditorTab.GetEditorData().ProjectArea) as UIItemDTO;
                if ((attributeNullValue != null) && !string.IsNullOrEmpty(attributeNullValue.Label) && attributeNullValue.Label == uiItemDTO.Label)
                {
                    IsValueSet = false;
                } 
            }
            SubscribeToEvents();
        }

        /// <summary>
        /// Returns the label to display. For the time spent attribute, when progress is not tracked as time spent, the remaining hours are shown.
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        private string CalculateTimeSpent(UIItemDTO context)
        {
            // Remaining hours replace the stored time spent only when the time-spent attribute is
            // shown and the editor data says progress is not tracked as time spent. Otherwise the
            // DTO's own label is used.
            const string timespentId = "com.ibm.team.apt.kind.internal.timespent";
            const long millisecondsPerHour = (long)60 * 60 * 1000;
            if (context != null)
            {
                  // Should be calcualted when time spent displayed
                  if (!this.EditorTab.GetEditorData().IsProgressModeTimeSpent && ControlAttribute.PresentationId.Equals(timespentId))
                  {
                      var duration = this.EditorTab.GetEditorData().GetworkItemAttributeValue("duration");
                      long durationMiliSeconds;
                      long timespentMiliseconds;
                      // Both Ids must parse as non-negative millisecond counts; if either fails,
                      // the method falls back to the plain label.
                      if (duration is UIItemDTO && long.TryParse(((UIItemDTO)duration).Id, out durationMiliSeconds)  && long.TryParse(context.Id, out timespentMiliseconds)
                          && durationMiliSeconds >= 0 && timespentMiliseconds >= 0)
                      {
                          // Integer division truncates to whole hours. For example, a duration of
                          // 36000000 and a time spent of 7200000 give 28800000 / 3600000 = 8, and
                          // 5400000 would give 1. Math.Max shows 0 when time spent exceeds the
                          // duration.
                          return String.Format("{0} {1}",Math.Max(0, (durationMiliSeconds - timespentMiliseconds) / millisecondsPerHour),WorkItemUILibraryResources.HoursString);
                      }  
                  }
                return context.Label;
            }
            // A null context yields an empty box rather than null text.
            return string.Empty;
        }

        public virtual void UpdateSaveDataInEditorTab()
        {
            if (IsModified)
            {
                string strEditorDurationTimeEstimate = EditorDurationTextBox.Text;
                if (EditorTab != null)
                {

                    float fEditorDurationTimeEstimate;
                    // Text that parses as a float, using the current culture, is sent with an " h"
                    // suffix; for example, "2.5" becomes "2.5 h". Any other text, including empty
                    // text, is passed on unchanged.
                    if(float.TryParse(strEditorDurationTimeEstimate, out fEditorDurationTimeEstimate))
                    EditorTab.UpdateSaveAttributeData(AttributeIdentifier, fEditorDurationTimeEstimate + " h");
                    else
                    EditorTab.UpdateSaveAttributeData(AttributeIdentifier, strEditorDurationTimeEstimate);
                }
                // Cleared even when no tab is attached, so a later call saves nothing until the
                // user edits again.
                IsModified = false;
            }
        }

        public void CleanUp()
        {
            UnSubscribeToEvents();
        }
        #endregion
    }


}
