/*
 * A text attribute widget whose text box wraps its content, and whose label orientation follows
 * HorizontalLabelOrientation, which stays false unless the owner sets it.
 */
using com.ibm.team.workitem.ui.editors.presentation;
using System.Windows.Controls;
using System.Windows;

namespace com.ibm.team.workitem.ui.editors.widgets
{
    /// <summary>
    /// Text attribute widget whose text box wraps its content.
    /// </summary>
    public class WrapContentTextAttributeWidget : EditorTextAttributeWidget
    {
        public WrapContentTextAttributeWidget()
        {
            this.EditorTextBox.TextWrapping = TextWrapping.Wrap;
        }

        public bool HorizontalLabelOrientation { get; set; }
               

        public override bool IsLabelOrientationHorizontal()
        {
            return this.HorizontalLabelOrientation;
        }
    }
}
