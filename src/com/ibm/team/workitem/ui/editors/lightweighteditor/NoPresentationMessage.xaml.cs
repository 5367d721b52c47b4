/*
 * A user control that fills its two text blocks with the no-binding label and message taken from
 * the resource strings.
 */
using System.Windows.Controls;
using com.ibm.team.workitem.ui.resources;

namespace com.ibm.team.workitem.ui.editors.lightweighteditor
{
    /// <summary>
    /// Interaction logic for NoPresentationMessage.xaml
    /// </summary>
    public partial class NoPresentationMessage : UserControl
    {
        public NoPresentationMessage()
        {
            InitializeComponent();
            tblock_NoBindingLabel.Text = WorkItemUILibraryResources.LightWeightEditor_NoBindingLabel;
            tblock_NoBindingMessage.Text = WorkItemUILibraryResources.LightWeightEditor_NoBindingMessage;
        }
    }
}
