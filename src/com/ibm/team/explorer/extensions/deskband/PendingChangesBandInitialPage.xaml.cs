/*
 * Shows a start page that offers one kind of link at a time. At first the load-workspace,
 * set-sandbox and share-folder links are shown. SetRepository and SetSandbox hide every link and
 * show a single log-on or browse link. Each setter stores its argument in a field that the
 * matching click handler reads later.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using com.ibm.team.explorer.extensions.deskband.resources;
using com.ibm.team.explorer.scm.util;
using com.ibm.team.filesystem.ui;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.core.utils;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.ui.events;

namespace com.ibm.team.explorer.extensions.deskband
{
  /// <summary>
  /// Interaction logic for PendingChangesBandInitialPage.xaml
  /// </summary>
  public partial class PendingChangesBandInitialPage : AbstractPendingChangesInitialPage
  {
    /// <summary>
    /// Set by SetLoginToRepositoryLink and passed on when the log-on link is clicked; it stays null
    /// until SetRepository runs.
    /// </summary>
    private string repositoryToLogOnTo;
    private string sandboxToBrowse;

    public PendingChangesBandInitialPage()
    {
      InitializeComponent();
      // Hides every link first so that only the three links shown next are visible on the initial
      // page.
      CollapseAll();
      LoadWorkspaceClick_Link.Visibility = System.Windows.Visibility.Visible;
      SetCurrentSandbox_Link.Visibility = System.Windows.Visibility.Visible;
      ShareFolderClick_Link.Visibility = System.Windows.Visibility.Visible;
    }

    private void ShareFolderClick(object sender, System.Windows.RoutedEventArgs e)
    {
      ScmUILibraryEventsMediator.DefaultInstance.OnShareAFolderToJazzEvent(this);
    }

    private void LoadWorkspaceClick(object sender, System.Windows.RoutedEventArgs e)
    {
      LoadRepositoryWorkspaceHelper.DefaultInstance.LoadRepositoryWorkspace(this);
    }

    private void SetCurrentSandboxClick(object sender, System.Windows.RoutedEventArgs e)
    {
      NewSandboxUtil newSandbox = new NewSandboxUtil(this);
      newSandbox.SetASandbox();
    }

    private void SetBrowseSandboxLink(string sandbox)
    {
      sandboxToBrowse = sandbox;
      // Collapsing first leaves the browse link as the only visible link, replacing whatever the
      // page showed before.
      CollapseAll();
      BrowseSandbox_Link.Visibility = Visibility.Visible;
    }

    private void SetLoginToRepositoryLink(string repository)
    {
      repositoryToLogOnTo = repository;
      CollapseAll();
      // The repository string fills the placeholder in the localized resource, and a newline is
      // appended to the link text.
      String linkText = String.Format(CultureInfo.CurrentCulture, PendingChangesExtensionResources.LogOnTo, repository);
      linkText = linkText + "\n";
      Run linkTextRun = new Run(linkText);
      HyperlinkWin7 logInLink = new HyperlinkWin7(linkTextRun);
      logInLink.Name = "LoginLink";
      logInLink.FontSize = 14;
      logInLink.Click += LogInToRepository_Click;
      // Clearing the inlines first makes repeated SetRepository calls replace the hyperlink
      // instead of adding a second one.
      LoginToRepository_Link.Inlines.Clear();
      LoginToRepository_Link.Inlines.Add(logInLink);
      LoginToRepository_Link.Visibility = Visibility.Visible;
    }

    private void LogInToRepository_Click(object sender, System.Windows.RoutedEventArgs e)
    {
      RepositoryConnectionUtils.ValidateRepositoryConnection(this, repositoryToLogOnTo);
    }

    private void BrowseSandbox_Click(object sender, System.Windows.RoutedEventArgs e)
    {
      // Opens the folder path stored by the last SetSandbox call.
      Shell32.OpenFolder(sandboxToBrowse);
    }

    private void CollapseAll()
    {
      BrowseSandbox_Link.Visibility = Visibility.Collapsed;
      LoadWorkspaceClick_Link.Visibility = Visibility.Collapsed;
      LoginToRepository_Link.Visibility = Visibility.Collapsed;
      SetCurrentSandbox_Link.Visibility = Visibility.Collapsed;
      ShareFolderClick_Link.Visibility = Visibility.Collapsed;
    }

    public override void SetRepository(string repositoryURI)
    {
      SetLoginToRepositoryLink(repositoryURI);
    }

    public override void SetSandbox(string sandbox)
    {
      SetBrowseSandboxLink(sandbox);
    }
  }
}
