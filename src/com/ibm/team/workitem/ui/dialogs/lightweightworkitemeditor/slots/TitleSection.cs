/*
 * Shows the work item's type icon and a label made of the type name and the id, and can swap that
 * display for a status message. SetContext must precede SetCurrentValues, since it creates the
 * icon setter from the context's repository.
 */
using com.ibm.team.repository.dtos;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.workitem.rest.dto;
using com.ibm.team.workitem.query.rest.dto;
using com.ibm.team.workitem.ui.resources;

namespace com.ibm.team.workitem.ui.dialogs.lightweightworkitemeditor.slots
{
    public partial class TitleSection : UserControl
    {
        private LightweightWorkItemEditorContext context;

        private ImageSetter typeImageSetter;

        public TitleSection()
        {
            InitializeComponent();
        }

        public void SetContext(LightweightWorkItemEditorContext editorContext)
        {
            context = editorContext;
            CreateImageSetters();
        }

        /// <summary>
        /// Only "workItemType" is handled, and other names are ignored. The label joins the type
        /// label, WorkItemUILibraryResources.Single_Space and workItemID.
        /// </summary>
        public void SetCurrentValues(string attributeName, Value attributeValue, string workItemID)
        {
            switch (attributeName)
            {
                case "workItemType":
                    {
                        UIItemDTO value = (UIItemDTO)attributeValue;
                        typeImageSetter.SetImageSource(value.IconUrl);
                        typeIdLabel.Text = value.Label + WorkItemUILibraryResources.Single_Space + workItemID;
                        break;
                    }
            }
        }

        /// <summary>
        /// Hidden rather than Collapsed keeps the type grid's layout space while the message shows;
        /// HideStatusMessage reverses both visibilities and clears the text.
        /// </summary>
        public void ShowStatusMessage(string message)
        {
            statusLabel.Text = message;
            statusLabel.Visibility = Visibility.Visible;
            typeGrid.Visibility = Visibility.Hidden;
        }

        public void HideStatusMessage()
        {
            statusLabel.Text = string.Empty;
            statusLabel.Visibility = Visibility.Hidden;
            typeGrid.Visibility = Visibility.Visible;
        }

        private void CreateImageSetters()
        {
            typeImageSetter = new ImageSetter(context.TeamRepository, typeImage);
        }
    }
}
