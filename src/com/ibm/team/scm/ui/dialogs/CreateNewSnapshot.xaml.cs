/*
 * Code-behind for a snapshot window that only loads its markup.
 */
using System.Windows;

namespace com.ibm.team.scm.ui.dialogs
{
public partial class CreateNewSnapshot : Window
{
    public CreateNewSnapshot()
    {
        InitializeComponent();
    }
}
}
