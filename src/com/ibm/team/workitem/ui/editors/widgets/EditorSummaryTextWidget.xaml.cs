/*
 * Code-behind for a summary text control; it only loads its XAML layout and has no logic of its
 * own.
 */
using System.Windows;
using System.Windows.Controls;

using com.ibm.team.workitem.ui.editors.presentation;

using com.ibm.team.workitem.ui.resources;

namespace com.ibm.team.workitem.ui.editors.widgets
{
    public partial class EditorSummaryTextWidget : UserControl
    {
        public EditorSummaryTextWidget()
        {
            InitializeComponent();
        }
    }
}
