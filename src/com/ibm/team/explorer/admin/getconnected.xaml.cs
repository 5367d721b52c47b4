/*
 * Provides the Get Connected page, with links to accept a team invite, create a repository
 * connection, or connect to project areas. A successful connection or project-area connection
 * hides the page panel and notifies AdminConsoleEventsMediator. The ISharedPageControl members
 * forward title, validation and breadcrumb link calls to ParentControl, but only once
 * ParentControl has been assigned; before that, those calls are dropped or only stored locally.
 * The host therefore has to set ParentControl before calling MakeVisible, or the title and link
 * text set there never reach the parent.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.ui;
using com.ibm.team.explorer.admin.resources;
using com.ibm.team.process.ui.wizards;
using com.ibm.team.repository.common;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.process.ui.dialogs;
using System.Windows.Threading;
using com.ibm.team.process.ui;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.foundation.core.explorer.events;

namespace com.ibm.team.explorer.admin
{
  /// <summary>
  /// Interaction logic for GetConnected.xaml
  /// </summary>
  public partial class GetConnected : UserControl, ISharedPageControl
  {
    /// <summary>
    /// Set to true only by the ParentControl setter, and it is never reset; every forward to the
    /// parent checks it first.
    /// </summary>
    private bool initialized;
    private ISharedPageControl parentControl;
    /// <summary>
    /// Backing values for the link properties, stored whether or not they are also forwarded to the
    /// parent.
    /// </summary>
    private string secondLevelLink;
    private string thirdLevelLink;
    private string fourthLevelLink;

    public GetConnected()
    {
      InitializeComponent();

      AcceptTeamInvite_Link.ToolTip = WinExplorerConsoleResources.Accept_Team_Invite_Tooltip;
      CreateRepoConnection_Link.ToolTip = WinExplorerConsoleResources.Create_Repository_Connection_Tooltip;
      ConnectToProjectArea_Link.ToolTip = WinExplorerConsoleResources.ConnectToProjectArea_Link_Tooltip;
    }

    private void OnAcceptTeamInvite(object sender, RoutedEventArgs e)
    {
      AcceptTeamInviteDialog acceptTeamInviteDialog = new AcceptTeamInviteDialog(this);

      // The dialog is modal, so JoinSuccessful is read only after the user has closed it.
      WPFUtil.ShowModalDialogOverridableByChildren(acceptTeamInviteDialog);

      // Get connected to project area(s) as well since the user
      // can only see the project area for the team he joined
      if (acceptTeamInviteDialog.JoinSuccessful)
      {
        FollowUpTeamJoin followUp = new FollowUpTeamJoin(this);
        WPFUtil.ShowModalDialogOverridableByChildren(followUp);
      }
    }

    private void OnCreateRepositoryConnection(object sender, RoutedEventArgs e)
    {
      // A null result is treated as no new connection, and the page is left as it is.
      ITeamRepository teamRepository = RepositoryConnectionUtils.CreateNewRepositoryConnection(this);
      if (teamRepository != null)
      {
        OnGetConnected();
      }
    }

    /// <summary>
    /// Hides only the inner GetConnected_Page panel, not the control itself, and MakeVisible shows
    /// both again.
    /// </summary>
    private void OnGetConnected()
    {
      GetConnected_Page.Visibility = Visibility.Hidden;

      AdminConsoleEventsMediator.DefaultInstance.OnConnectedToJazz();
    }

    private void OnConnectToProjectArea(object sender, RoutedEventArgs e)
    {
      // Only a true result hides the page and raises the connected event.
      if (ProcessWizardLauncher.IsConnectedToProjectAreas(this))
      {
        OnGetConnected();
      }
    }

    /// <summary>
    /// Sets the third breadcrumb level to this page's link text and clears the fourth level,
    /// replacing any earlier value; through the setters, both reach the parent when it is
    /// initialized.
    /// </summary>
    private void SetLinkData()
    {
      ThirdLevelLink = WinExplorerConsoleResources.Get_Connected_Link;
      FourthLevelLink = string.Empty;
    }

    /// <summary>
    /// Shows the control and its inner panel, pushes the title and summary to the parent, registers
    /// this page with LinksHandler, and then sets the breadcrumb links.
    /// </summary>
    public void MakeVisible()
    {
      this.Visibility = Visibility.Visible;
      GetConnected_Page.Visibility = Visibility.Visible;
        
      SetTopPanel(WinExplorerConsoleResources.Get_Connected_Title, WinExplorerConsoleResources.Get_Connected_Summary);

      // Make sure we're the active page.
      LinksHandler.CurrentPage = this;
      SetLinkData();
    }

    public void SetTopPanel(string panelTitle, string panelSummary)
    {
      if (initialized)
        ParentControl.SetTopPanel(panelTitle, panelSummary);
    }

    public void OnClickFirstLevelLink()
    {
      if (initialized)
        ParentControl.MakeVisible();
    }

    public void OnClickSecondLevelLink()
    {
      // nothing to do
    }

    public void OnClickThirdLevelLink()
    {
      // nothing to do
    }

    public void SetValidationError(string message)
    {
      if (initialized)
        ParentControl.SetValidationError(message);
    }

    public void ClearValidationError()
    {
      if (initialized)
        ParentControl.ClearValidationError();
    }

    public void Cleanup()
    {
    }

    /// <summary>
    /// Assigning any value, null included, marks the control as initialized and turns on
    /// forwarding.
    /// </summary>
    public ISharedPageControl ParentControl
    {
      set
      {
        parentControl = value;
        initialized = true;
      }
      get
      {
        return parentControl;
      }
    }

    public BrowseLinksHandler LinksHandler { get; set; }

    /// <summary>
    /// This control keeps no first-level link, so reading or writing it throws
    /// NotSupportedException.
    /// </summary>
    public string FirstLevelLink
    {
      set
      {
        throw new NotSupportedException();
      }
      get
      {
        throw new NotSupportedException();
      }
    }

    /// <summary>
    /// Stores the value locally and, once initialized, copies it to the parent's matching link.
    /// </summary>
    public string SecondLevelLink
    {
      set
      {
        secondLevelLink = value;
        if (initialized)
          ParentControl.SecondLevelLink = value;
      }
      get
      {
        return secondLevelLink;
      }
    }

    public string ThirdLevelLink
    {
      set
      {
        thirdLevelLink = value;
        if (initialized)
          ParentControl.ThirdLevelLink = value;
      }
      get
      {
        return thirdLevelLink;
      }
    }

    public string FourthLevelLink
    {
      set
      {
        fourthLevelLink = value;
        if (initialized)
          ParentControl.FourthLevelLink = value;
      }
      get
      {
        return fourthLevelLink;
      }
    }
  }
}
