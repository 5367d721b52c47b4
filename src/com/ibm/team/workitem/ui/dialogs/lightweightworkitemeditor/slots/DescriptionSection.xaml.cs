/*
 * Code-behind for the quick-edit dialog's description slot. It keeps the editor context it is
 * given and shows a work item description as plain text.
 */
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.repository.dtos;
using com.ibm.team.workitem.rest.dto;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.RTC.NET.diagnostic;
using System;
using System.Web;

namespace com.ibm.team.workitem.ui.dialogs.lightweightworkitemeditor.slots
{
    /// <summary>
    /// Interaction logic for DescriptionSection.xaml
    /// </summary>
    public partial class DescriptionSection : UserControl
    {
        private LightweightWorkItemEditorContext context;

        public DescriptionSection()
        {
            InitializeComponent();
        }

        public void SetContext(LightweightWorkItemEditorContext editorContext)
        {
            context = editorContext;
        }

        /// <summary>
        /// The value must be a ContentDTO, or the cast throws InvalidCastException. Its HTML is
        /// converted to text and then entity-decoded, so "&amp;amp;" becomes "&amp;".
        /// </summary>
        public void SetCurrentValues(string attributeName, Value attributeValue)
        {
            String htmlContent = ((ContentDTO)(object)attributeValue).Content;
            descriptionText.Text = HttpUtility.HtmlDecode(HtmlToStringConverter.Convert(htmlContent));
        }
    }
}
