/*
 * Code-behind for a user control that only loads its XAML-defined content through
 * InitializeComponent and keeps no state or event handlers of its own.
 */
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.util;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.usercontrols;

namespace com.ibm.team.scm.ui.usercontrols
{
    public partial class ConfirmOverwriteContent : UserControl
    {
        public ConfirmOverwriteContent()
        {
            InitializeComponent();
        }

    }
}
