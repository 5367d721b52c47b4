/*
 * Builds a page that stays hidden until MakeVisible and holds three links: share a folder, load a
 * repository workspace and create a repository workspace, each handing the page itself to the code
 * it starts. MakeVisible shows the page, registers it as the links handler's current page and sets
 * the title and link texts. Title, link texts and validation messages are forwarded to the parent
 * control only after ParentControl has been assigned; before that they are dropped, though link
 * texts are still kept locally.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using com.ibm.team.explorer.admin.resources;
using com.ibm.team.explorer.scm.util;
using com.ibm.team.foundation.ui;
using com.ibm.team.scm.ui.events;
using com.ibm.team.scm.ui.wizards.newrepositoryworkspace;

namespace com.ibm.team.explorer.scm
{
	/// <summary>
	/// Source Control page of the console (its "Source Control" and "More..." links): share a
	/// folder, load a repository workspace, create a repository workspace. The first-level link
	/// leads back to the console.
	/// </summary>
	public class SourceControlPage : UserControl, ISharedPageControl
	{
		private ISharedPageControl parentControl;
		/// <summary>
		/// Set by the ParentControl setter and never cleared; until then every forwarding call does
		/// nothing, so the page can be built and filled before it is attached.
		/// </summary>
		private bool initialized;
		private string secondLevelLink;
		private string thirdLevelLink;
		private string fourthLevelLink;

		public SourceControlPage()
		{
			StackPanel page = new StackPanel { Margin = new Thickness(8) };
			AddLink(page, WinExplorerConsoleResources.Help_Share_Title, WinExplorerConsoleResources.ShareFolder_Link_Tooltip,
				delegate { ScmUILibraryEventsMediator.DefaultInstance.OnShareAFolderToJazzEvent(this); });
			AddLink(page, WinExplorerConsoleResources.Help_Load_Repository_Workspace_Title, WinExplorerConsoleResources.LoadRepoWorkspace_Link_Tooltip,
				delegate { LoadRepositoryWorkspaceHelper.DefaultInstance.LoadRepositoryWorkspace(this); });
			AddLink(page, WinExplorerConsoleResources.Help_Create_Workspace_Title, WinExplorerConsoleResources.Help_Create_Workspace,
				delegate { new NewRepositoryWorkspaceWizardController(this).Show(); });
			Content = page;
			// Stays hidden until MakeVisible is called.
			Visibility = Visibility.Hidden;
		}

		/// <summary>
		/// Each link goes in its own TextBlock with 2 units above and below, so the panel stacks
		/// the links one per row in the order they are added.
		/// </summary>
		private static void AddLink(Panel page, string text, string toolTip, RoutedEventHandler click)
		{
			Hyperlink link = new Hyperlink(new Run(text)) { ToolTip = toolTip };
			link.Click += click;
			page.Children.Add(new TextBlock(link) { Margin = new Thickness(0, 2, 0, 2) });
		}

		/// <summary>
		/// LinksHandler must already be set, since it is dereferenced here. Clearing the
		/// fourth-level link removes any text an earlier page left there.
		/// </summary>
		public void MakeVisible()
		{
			Visibility = Visibility.Visible;
			SetTopPanel(WinExplorerConsoleResources.Help_Share_Title, WinExplorerConsoleResources.Scm_Link_Tooltip);
			LinksHandler.CurrentPage = this;
			ThirdLevelLink = WinExplorerConsoleResources.Help_Share_Title;
			FourthLevelLink = String.Empty;
		}

		public void SetTopPanel(string panelTitle, string panelSummary)
		{
			if (initialized)
			{
				ParentControl.SetTopPanel(panelTitle, panelSummary);
			}
		}

		/// <summary>
		/// Goes back by showing the parent page; before the page is attached this does nothing.
		/// </summary>
		public void OnClickFirstLevelLink()
		{
			if (initialized)
			{
				ParentControl.MakeVisible();
			}
		}

		public void OnClickSecondLevelLink()
		{
		}

		public void OnClickThirdLevelLink()
		{
		}

		public void SetValidationError(string message)
		{
			if (initialized)
			{
				ParentControl.SetValidationError(message);
			}
		}

		public void ClearValidationError()
		{
			if (initialized)
			{
				ParentControl.ClearValidationError();
			}
		}

		public void Cleanup()
		{
		}

		public ISharedPageControl ParentControl
		{
			get { return parentControl; }
			set
			{
				parentControl = value;
				initialized = true;
			}
		}

		public BrowseLinksHandler LinksHandler { get; set; }

		/// <summary>
		/// The first-level link belongs to the console.
		/// </summary>
		public string FirstLevelLink
		{
			get { throw new NotSupportedException(); }
			set { throw new NotSupportedException(); }
		}

		public string SecondLevelLink
		{
			get { return secondLevelLink; }
			// The value is kept even before the page is attached, but it is not sent to the parent
			// later when ParentControl is assigned.
			set
			{
				secondLevelLink = value;
				if (initialized)
				{
					ParentControl.SecondLevelLink = value;
				}
			}
		}

		public string ThirdLevelLink
		{
			get { return thirdLevelLink; }
			set
			{
				thirdLevelLink = value;
				if (initialized)
				{
					ParentControl.ThirdLevelLink = value;
				}
			}
		}

		public string FourthLevelLink
		{
			get { return fourthLevelLink; }
			set
			{
				fourthLevelLink = value;
				if (initialized)
				{
					ParentControl.FourthLevelLink = value;
				}
			}
		}
	}
}
