/*
 * Shows a work item attribute value as read-only text in a TextBlock, choosing what to display
 * from the runtime type of the value passed in. SetWidgetCurrentValue handles four value types;
 * SetWidgetDataContext accepts only ContentDTO. The event, modified-value and save methods are
 * empty, so nothing in this class sets IsModified and no text is sent back to the editor tab.
 * HasValidValue is read straight from the displayed text rather than stored.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.workitem.rest.dto;
using System.Diagnostics;
using com.ibm.team.workitem.query.rest.dto;
using com.ibm.team.foundation.core.utils;
using System.Web;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.workitem.ui.resources;
using com.ibm.team.workitem.ui.editors.tabcontrols;
using com.ibm.team.workitem.ui.editors.presentation;

namespace com.ibm.team.workitem.ui.editors.widgets
{
    /// <summary>
    /// Interaction logic for EditorTextBlockWidget.xaml
    /// </summary>
    public partial class EditorTextBlockWidget : UserControl, IWorkItemEditorWidget
    {
        public EditorTextBlockWidget()
        {
            InitializeComponent();
        }

        #region IWorkItemEditorWidget Memebers

        public void SubscribeToEvents()
        {
           
        }

        public void UnSubscribeToEvents()
        {
            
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

        /// <summary>
        /// Computed on every read, so it always reflects the current text; text that is only
        /// whitespace counts as no value.
        /// </summary>
        public Boolean HasValidValue
        {
            get
            {
                return WidgetTextBlock != null && (!String.IsNullOrWhiteSpace(WidgetTextBlock.Text));
            }


        }

        public Boolean IsLabelOrientationHorizontal()
        {
            return true;
        }

        public Boolean HasIconDisplay()
        {
            return false;
        }

        /// <summary>
        /// Only a ContentDTO is displayed. Any other context, including a plain string, clears
        /// IsValueSet but leaves the previous text on screen.
        /// </summary>
        public virtual void SetWidgetDataContext(Object context)
        {

            ContentDTO contentDTO = context as ContentDTO;
            IsValueSet = false;

            if (contentDTO != null)
            {
                WidgetTextBlock.Text = contentDTO.Content;
                IsValueSet = true;
            }



        }


        /// <summary>
        /// The first branch whose type matches wins. A value of any other type, or null, leaves the
        /// text unchanged and IsValueSet false.
        /// </summary>
        public virtual void SetWidgetCurrentValue(Object value)
        {
            IsValueSet = false;

            if (value is UIItemDTO)
            {
                UIItemDTO uiItemDTO = value as UIItemDTO;

                WidgetTextBlock.Text = uiItemDTO.Label;

                // An Id that parses as a DateTime replaces the label with that time formatted by
                // DateUtils.FormatTimeToShortTime; otherwise the Label stays.
                DateTime time;
                if(DateTime.TryParse(uiItemDTO.Id, out time))
                {
                    WidgetTextBlock.Text = DateUtils.FormatTimeToShortTime(time);
                }

                // Whether a value is set depends on Id being non-null, not on the Label that is
                // shown.
                if(uiItemDTO.Id != null)
                    IsValueSet = true;
            }
            else if (value is ContributorDTO)
            {
                ContributorDTO contributorDTO = value as ContributorDTO;
                WidgetTextBlock.Text = contributorDTO.Name;
               
                // The literal user id "unassigned" counts as no value, although its Name is still
                // displayed.
                if(contributorDTO.UserId != "unassigned")
                    IsValueSet = true;
            }
            else if (value is ContentDTO)
            {

                ContentDTO contentDTO = value as ContentDTO;
                WidgetTextBlock.Text = contentDTO.Content;
               
                // Only null Content counts as unset; an empty string still sets IsValueSet.
                if(contentDTO.Content != null )
                    IsValueSet = true;
            }
            else if (value is WorkItemDTO)
            {
                //get id and summary                
                try
                {

                    // If an attribute key repeats, the last matching "id" or "summary" entry wins.
                    // Entries whose value is of the wrong type are skipped by continue, which
                    // moves on in the foreach.
                    AttributeEntry[] attributes = ((WorkItemDTO)value).Attributes;
                    if (attributes != null)
                    {
                        string id = String.Empty, summary = String.Empty;
                        foreach (AttributeEntry attr in attributes)
                        {
                            switch (attr.Key)
                            {
                                case "id":
                                    UIItemDTO idDTO = attr.Value as UIItemDTO;
                                    if (idDTO == null) continue;
                                    id = idDTO.Id;
                                    break;
                                case "summary":
                                    ContentDTO sumContent = attr.Value as ContentDTO;
                                    if (sumContent == null) continue;
                                    // Only non-empty summaries are HTML-decoded; a null or empty
                                    // one is kept as is and formats as empty text.
                                    summary = String.IsNullOrEmpty(sumContent.Content) ? sumContent.Content : HttpUtility.HtmlDecode(sumContent.Content);
                                    break;
                            }
                        }

                        // The id and the summary are the first and second format arguments. If
                        // Attributes is null, the text is left unchanged.
                        WidgetTextBlock.Text = String.Format(WorkItemUILibraryResources.WI_HISTORY_ITEM_DISPLAY_FORMAT, id, summary);
                    }
                }
                catch (Exception e)
                {
                    // Failures are logged and swallowed, and IsValueSet is still set to true
                    // below, even when nothing was displayed.
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "Error while setting work item value EditorTextBlockWidget:SetWidgetCurrentValue" + e.Message);
                }
                IsValueSet = true;

            }

        }

        /// <summary>
        /// Intentionally does nothing; this widget takes no edited values.
        /// </summary>
        public void SetWidgetModifiedValue(Object context)
        {
        }


        /// <summary>
        /// Nothing is saved because this widget never holds user edits.
        /// </summary>
        public virtual void UpdateSaveDataInEditorTab()
        {
        }

        public void CleanUp()
        {
            UnSubscribeToEvents();
        }

        #endregion//IWorkItemEditorWidget Memebers
    }
}
