/*
 * Code-behind for a search window whose repository combo box takes repoList as its data context.
 */
using System.Collections.Generic;
using System.Windows;
using com.ibm.team.repository.common;

namespace com.ibm.team.scm.ui.dialogs
{
public partial class SearchForDialog : Window
{
    private List<ITeamRepository> repoList = null;
    public SearchForDialog()
    {
        InitializeComponent();
        ComboBox_Repository.DataContext = repoList;
    }

    private void OnSearchDialogOK(object obj, RoutedEventArgs args)
    {
    }
}
}
