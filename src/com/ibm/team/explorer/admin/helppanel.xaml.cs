/*
 * Shows context-dependent help as a list of expander sections bound to one SectionCollection. Each
 * Display method clears that collection and builds a new list of FixedContentExpanderItem entries,
 * each with a title, a HelpSection body, a flag and a number. It then adds the whole list with a
 * single AddList call. Any call replaces the help set shown before it, so only the help for the
 * most recently displayed page is visible. The lists differ only in which resource strings they
 * use, their flags and their numbers.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using com.ibm.team.foundation.ui.usercontrols.expander;
using com.ibm.team.explorer.admin.resources;

namespace com.ibm.team.explorer.admin
{
  /// <summary>
  /// Interaction logic for HelpPanel.xaml
  /// </summary>
  public partial class HelpPanel : UserControl
  {
    /// <summary>
    /// Created once in the constructor and never reassigned; each Display call changes its contents
    /// instead.
    /// </summary>
    private SectionCollection sections;

    /// <summary>
    /// Constructor
    /// </summary>
    public HelpPanel()
    {
      InitializeComponent();

      sections = new SectionCollection();
      // Because the same instance stays the DataContext, later Clear and AddList calls act on the
      // bound object without rebinding.
      DataContext = sections;
    }

    /// <summary>
    /// Display help panel for admin console
    /// </summary>
    public void DisplayAdminPanelHelp()
    {
      // Clearing first stops entries from the previously displayed help from staying in the list
      // alongside the new ones.
      sections.Clear();

      // The entries are collected locally and handed over together through AddList rather than
      // added one by one.
      List<AbstractExpanderItem> expanders = new List<AbstractExpanderItem>();
      // Here, as in most lists, the first entry passes true and the rest pass false, and the
      // numbers rise in odd steps: 1, 3, 5, 7, 9, 11.
      expanders.Add(new FixedContentExpanderItem(
                    WinExplorerConsoleResources.Help_Accept_Team_Invite_Title,
        new HelpSection(WinExplorerConsoleResources.Help_Accept_Team_Invite), true, 1));
      expanders.Add(new FixedContentExpanderItem(
                    WinExplorerConsoleResources.Help_Create_Repository_Connection_Title,
        new HelpSection(WinExplorerConsoleResources.Help_Create_Repository_Connection), false, 3));
      expanders.Add(new FixedContentExpanderItem(
                    WinExplorerConsoleResources.Help_Load_Repository_Workspace_Title,
        new HelpSection(WinExplorerConsoleResources.Help_Load_Repository_Workspace), false, 5));
      expanders.Add(new FixedContentExpanderItem(
                    WinExplorerConsoleResources.Help_Share_Title,
        new HelpSection(WinExplorerConsoleResources.Help_Share), false, 7));
      expanders.Add(new FixedContentExpanderItem(
                    WinExplorerConsoleResources.Help_Manage_Team_Artifacts_Title,
        new HelpSection(WinExplorerConsoleResources.Help_Manage_Team_Artifacts), false, 9));
      expanders.Add(new FixedContentExpanderItem(
                    WinExplorerConsoleResources.Help_Manage_Preferences_Title,
        new HelpSection(WinExplorerConsoleResources.Help_Manage_Preferences), false, 11));

      sections.AddList(expanders);
    }

    /// <summary>
    /// Display help panel for Create Work Area panel
    /// </summary>
    public void DisplayBasicModeAdminPanelHelp()
    {
      // This shorter list has two entries.
      sections.Clear();

      List<AbstractExpanderItem> expanders = new List<AbstractExpanderItem>();
      // Unlike the other lists, both entries here pass true.
      expanders.Add(new FixedContentExpanderItem(
                    WinExplorerConsoleResources.Create_Work_Area_Title,
        new HelpSection(WinExplorerConsoleResources.Help_Create_Work_Area), true, 1));
      // The preferences entry keeps number 11, as in DisplayAdminPanelHelp, although it is only
      // the second item here.
      expanders.Add(new FixedContentExpanderItem(
                    WinExplorerConsoleResources.Help_Manage_Preferences_Title,
        new HelpSection(WinExplorerConsoleResources.Help_Manage_Preferences), true, 11));

      sections.AddList(expanders);
    }

    /// <summary>
    /// Display help panel for basic Preferences view
    /// </summary>
    public void DisplayBasicPreferencesHelp()
    {
      // This is the full preferences list without the check-in policies entry.
      sections.Clear();

      List<AbstractExpanderItem> expanders = new List<AbstractExpanderItem>();
      expanders.Add(new FixedContentExpanderItem(
                    WinExplorerConsoleResources.Help_Preferences_Title,
        new HelpSection(WinExplorerConsoleResources.Help_Preferences),
        true, 1));

      // The numbers 5, 7 and 9 match the same entries in DisplayPreferencesHelp, leaving 3 unused.
      expanders.Add(new FixedContentExpanderItem(
                    WinExplorerConsoleResources.Help_External_Compare_Tools_Title,
        new HelpSection(WinExplorerConsoleResources.Help_External_Compare_Tools),
        false, 5));
      // The title is shared with the full view, but the body uses the
      // Help_Basic_General_Preferences text instead.
      expanders.Add(new FixedContentExpanderItem(
                    WinExplorerConsoleResources.Help_General_Preferences_Title,
        new HelpSection(WinExplorerConsoleResources.Help_Basic_General_Preferences),
        false, 7));
      expanders.Add(new FixedContentExpanderItem(
                    WinExplorerConsoleResources.Help_Export_Import_Preferences_Title,
        new HelpSection(WinExplorerConsoleResources.Help_Export_Import_Preferences),
        false, 9));

      sections.AddList(expanders);
    }

    /// <summary>
    /// Display help panel for full Preferences view
    /// </summary>
    public void DisplayPreferencesHelp()
    {
      sections.Clear();

      List<AbstractExpanderItem> expanders = new List<AbstractExpanderItem>();
      expanders.Add(new FixedContentExpanderItem(
                    WinExplorerConsoleResources.Help_Preferences_Title,
        new HelpSection(WinExplorerConsoleResources.Help_Preferences),
        true, 1));
      // The check-in policies entry, number 3, appears only in this full preferences list.
      expanders.Add(new FixedContentExpanderItem(
                    WinExplorerConsoleResources.Help_Checkin_Policies_Title,
        new HelpSection(WinExplorerConsoleResources.Help_Checkin_Policies),
        false, 3));
      expanders.Add(new FixedContentExpanderItem(
                    WinExplorerConsoleResources.Help_External_Compare_Tools_Title,
        new HelpSection(WinExplorerConsoleResources.Help_External_Compare_Tools),
        false, 5));
      expanders.Add(new FixedContentExpanderItem(
                    WinExplorerConsoleResources.Help_General_Preferences_Title,
        new HelpSection(WinExplorerConsoleResources.Help_General_Preferences),
        false, 7));
      expanders.Add(new FixedContentExpanderItem(
                    WinExplorerConsoleResources.Help_Export_Import_Preferences_Title,
        new HelpSection(WinExplorerConsoleResources.Help_Export_Import_Preferences),
        false, 9));

      sections.AddList(expanders);
    }

    /// <summary>
    /// Display help panel for Get Connected page
    /// </summary>
    public void DisplayGetConnectedHelp()
    {
      // The first two entries are the same as the first two in DisplayAdminPanelHelp; the third
      // one covers connecting to project areas.
      sections.Clear();

      List<AbstractExpanderItem> expanders = new List<AbstractExpanderItem>();
      expanders.Add(new FixedContentExpanderItem(
                    WinExplorerConsoleResources.Help_Accept_Team_Invite_Title,
        new HelpSection(WinExplorerConsoleResources.Help_Accept_Team_Invite), true, 1));
      expanders.Add(new FixedContentExpanderItem(
                    WinExplorerConsoleResources.Help_Create_Repository_Connection_Title,
        new HelpSection(WinExplorerConsoleResources.Help_Create_Repository_Connection), false, 3));
      expanders.Add(new FixedContentExpanderItem(
                    WinExplorerConsoleResources.Help_Connect_To_Project_Areas_Title,
        new HelpSection(WinExplorerConsoleResources.Help_Connect_To_Project_Areas), false, 5));

      sections.AddList(expanders);
    }

    /// <summary>
    /// Display help panel for TAN sections
    /// </summary>
    public void DisplayTANHelp()
    {
      // The five entries are numbered 1 to 9 in odd steps, and only the first passes true.
      sections.Clear();

      List<AbstractExpanderItem> expanders = new List<AbstractExpanderItem>();
      expanders.Add(new FixedContentExpanderItem(
                    WinExplorerConsoleResources.Help_TAN_Title,
        new HelpSection(WinExplorerConsoleResources.Help_TAN), true, 1));
      expanders.Add(new FixedContentExpanderItem(
                    WinExplorerConsoleResources.Help_Repository_Connections_Title,
        new HelpSection(WinExplorerConsoleResources.Help_Repository_Connections), false, 3));
      expanders.Add(new FixedContentExpanderItem(
                    WinExplorerConsoleResources.Help_Project_Area_Title,
        new HelpSection(WinExplorerConsoleResources.Help_Project_Area), false, 5));
      expanders.Add(new FixedContentExpanderItem(
                    WinExplorerConsoleResources.Help_Repository_Workspaces_Title,
        new HelpSection(WinExplorerConsoleResources.Help_Repository_Workspaces), false, 7));
      expanders.Add(new FixedContentExpanderItem(
                    WinExplorerConsoleResources.Help_Sandbox_Title,
        new HelpSection(WinExplorerConsoleResources.Help_Sandbox), false, 9));

      sections.AddList(expanders);
    }

    /// <summary>
    /// Display help panel for source control sections
    /// </summary>
    internal void DisplaySourceControlHelp()
    {
      // This method is internal, unlike the other Display methods, so only code in the same
      // assembly can call it.
      sections.Clear();

      List<AbstractExpanderItem> expanders = new List<AbstractExpanderItem>();
      expanders.Add(new FixedContentExpanderItem(
                    WinExplorerConsoleResources.Help_Share_Title,
        new HelpSection(WinExplorerConsoleResources.Help_Share), true, 1));
      expanders.Add(new FixedContentExpanderItem(
                    WinExplorerConsoleResources.Help_Load_Title,
        new HelpSection(WinExplorerConsoleResources.Help_Load), false, 3));
      expanders.Add(new FixedContentExpanderItem(
                    WinExplorerConsoleResources.Help_Create_Workspace_Title,
        new HelpSection(WinExplorerConsoleResources.Help_Create_Workspace), false, 5));

      sections.AddList(expanders);
    }
  }
}
