/*
 * Console page for choosing an external compare tool held in the shell preferences. It has a
 * use-external switch, a list of tools, and the picked tool's two-way and three-way executables
 * and arguments. The constructor builds the layout in code, leaves the page collapsed, fills it,
 * and subscribes to the console's SavePreferences event, which refills it after a save until
 * Cleanup unsubscribes. Picking a tool copies its settings into the text boxes. Save copies them
 * back into that tool, records it as current, stores the preferences and announces them through
 * the explorer events mediator. Navigation, the top panel, validation messages and links go to the
 * parent page only after ParentControl is set.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.explorer.admin.resources;
using com.ibm.team.foundation.core.explorer.events;
using com.ibm.team.foundation.core.explorer.preferences;
using com.ibm.team.foundation.core.preferences;
using ExternalCompareToolPreferences = com.ibm.team.foundation.core.preferences.ExternalCompareToolPreferences;
using com.ibm.team.foundation.ui;

namespace com.ibm.team.explorer.scm
{
	/// <summary>
	/// Console page of the external compare tool: whether one is used, which of the known tools,
	/// and its executables and arguments. A child page of the preferences views; Save stores the
	/// choice in the shell preferences and announces it (CompareEditorSet), Cancel refills the page
	/// and goes back.
	/// </summary>
	public class CompareTools : UserControl, ISharedPageControl
	{
		private readonly CheckBox useExternal = new CheckBox { Content = "Use an external compare tool", Margin = new Thickness(0, 2, 0, 2) };
		/// <summary>
		/// Each tool appears in the list by its DisplayName property.
		/// </summary>
		private readonly ComboBox tools = new ComboBox { DisplayMemberPath = "DisplayName", MinWidth = 200 };
		private readonly TextBox twoWayExecutable = new TextBox();
		private readonly TextBox twoWayLocalArguments = new TextBox();
		private readonly TextBox twoWayRemoteArguments = new TextBox();
		private readonly TextBox threeWayExecutable = new TextBox();
		private readonly TextBox threeWayArguments = new TextBox();
		private ISharedPageControl parentControl;
		private bool initialized;
		private string thirdLevelLink;
		private string fourthLevelLink;

		public CompareTools()
		{
			StackPanel page = new StackPanel { Margin = new Thickness(8) };
			page.Children.Add(useExternal);
			AddRow(page, "Tool:", tools);
			AddRow(page, "Two-way compare executable:", twoWayExecutable);
			AddRow(page, "Arguments (local file):", twoWayLocalArguments);
			AddRow(page, "Arguments (remote file):", twoWayRemoteArguments);
			AddRow(page, "Three-way compare executable:", threeWayExecutable);
			AddRow(page, "Arguments:", threeWayArguments);
			StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
			buttons.Children.Add(NewButton("Save", OnSave));
			buttons.Children.Add(NewButton("Cancel", OnCancel));
			page.Children.Add(buttons);
			Content = page;
			Visibility = Visibility.Collapsed;
			// Subscribed before Fill so that when Fill sets SelectedItem, the executable and
			// argument boxes fill from the current tool.
			tools.SelectionChanged += OnToolSelected;
			Fill();
			AdminConsoleEventsMediator.DefaultInstance.SavePreferences += OnPreferencesSaved;
		}

		private static void AddRow(Panel page, string label, Control field)
		{
			page.Children.Add(new Label { Content = label });
			page.Children.Add(field);
		}

		private static Button NewButton(string label, RoutedEventHandler click)
		{
			Button button = new Button { Content = label, Margin = new Thickness(4, 8, 4, 0) };
			button.Click += click;
			return button;
		}

		/// <summary>
		/// The preferences are asked for anew on each read; Fill and OnSave each read them once and
		/// work on that object.
		/// </summary>
		private static ExternalCompareToolPreferences Preferences
		{
			get { return RTCShellPreferencesManager.DefaultInstance.GetExternalEditorPreferences(); }
		}

		private void Fill()
		{
			ExternalCompareToolPreferences prefs = Preferences;
			useExternal.IsChecked = prefs.UseExternalEditor;
			// The tool list is set again on every refill, and then the current tool is selected,
			// which raises SelectionChanged when the selection differs.
			tools.ItemsSource = prefs.CurrentComparePreferences;
			tools.SelectedItem = prefs.CurrentTool;
		}

		/// <summary>
		/// Shows the executables and arguments of the tool picked; they are written back on Save.
		/// </summary>
		private void OnToolSelected(object sender, SelectionChangedEventArgs e)
		{
			// An item that is not an ICompareToolPreferences counts as no selection and empties
			// all five boxes. Picking another tool overwrites any unsaved edits in the boxes.
			ICompareToolPreferences tool = tools.SelectedItem as ICompareToolPreferences;
			twoWayExecutable.Text = tool == null ? String.Empty : tool.TwoWayExecutable;
			twoWayLocalArguments.Text = tool == null ? String.Empty : tool.TwoWayLocalArguments;
			twoWayRemoteArguments.Text = tool == null ? String.Empty : tool.TwoWayRemoteArguments;
			threeWayExecutable.Text = tool == null ? String.Empty : tool.ThreeWayExecutable;
			threeWayArguments.Text = tool == null ? String.Empty : tool.ThreeWayArguments;
		}

		private void OnPreferencesSaved(object sender, EventArgs e)
		{
			Fill();
		}

		private void OnSave(object sender, RoutedEventArgs e)
		{
			ExternalCompareToolPreferences prefs = Preferences;
			ICompareToolPreferences tool = tools.SelectedItem as ICompareToolPreferences;
			prefs.UseExternalEditor = useExternal.IsChecked == true;
			// With no tool selected, only the use-external check box is written; the tools and the
			// current tool name stay as they were.
			if (tool != null)
			{
				tool.TwoWayExecutable = twoWayExecutable.Text;
				tool.TwoWayLocalArguments = twoWayLocalArguments.Text;
				tool.TwoWayRemoteArguments = twoWayRemoteArguments.Text;
				tool.ThreeWayExecutable = threeWayExecutable.Text;
				tool.ThreeWayArguments = threeWayArguments.Text;
				prefs.CurrentToolName = tool.Name;
			}
			// The preferences are stored first and announced afterwards, with the preferences'
			// current tool, so the announcement follows the store.
			RTCShellPreferencesManager.DefaultInstance.StoreExternalCompareEditor();
			CoreWinExplorerEventsMediator.DefaultInstance.OnCompareEditorSet(this, prefs.CurrentTool, prefs);
		}

		private void OnCancel(object sender, RoutedEventArgs e)
		{
			// Drops unsaved edits by reading the preferences again; this page has no validation
			// message to clear.
			Fill();
			if (initialized)
			{
				ParentControl.MakeVisible();
			}
		}

		public void MakeVisible()
		{
			Visibility = Visibility.Visible;
			SetTopPanel(WinExplorerConsoleResources.Help_External_Compare_Tools_Title, WinExplorerConsoleResources.CompareTools_Tooltip);
			// LinksHandler must be set before MakeVisible, or this line throws.
			LinksHandler.CurrentPage = this;
			ThirdLevelLink = WinExplorerConsoleResources.Help_External_Compare_Tools_Title;
			FourthLevelLink = String.Empty;
		}

		public void SetTopPanel(string panelTitle, string panelSummary)
		{
			if (initialized)
			{
				ParentControl.SetTopPanel(panelTitle, panelSummary);
			}
		}

		public void OnClickFirstLevelLink()
		{
			if (initialized)
			{
				// Two pages up: the parent's own parent.
				ParentControl.ParentControl.MakeVisible();
			}
		}

		public void OnClickSecondLevelLink()
		{
			if (initialized)
			{
				ParentControl.MakeVisible();
			}
		}

		/// <summary>
		/// The third-level link is this page, so there is nothing to do.
		/// </summary>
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
			// Only the SavePreferences subscription is undone; the selection handler stays on the
			// combo box this page owns.
			AdminConsoleEventsMediator.DefaultInstance.SavePreferences -= OnPreferencesSaved;
		}

		public ISharedPageControl ParentControl
		{
			get { return parentControl; }
			set
			{
				parentControl = value;
				// Any assignment turns on forwarding of navigation, the panel title, validation
				// messages and links.
				initialized = true;
			}
		}

		public BrowseLinksHandler LinksHandler { get; set; }

		/// <summary>
		/// The first two link levels belong to the console and the preferences view.
		/// </summary>
		public string FirstLevelLink
		{
			// Either access throws NotSupportedException.
			get { throw new NotSupportedException(); }
			set { throw new NotSupportedException(); }
		}

		public string SecondLevelLink
		{
			get { throw new NotSupportedException(); }
			set { throw new NotSupportedException(); }
		}

		public string ThirdLevelLink
		{
			get { return thirdLevelLink; }
			set
			{
				thirdLevelLink = value;
				if (initialized)
				{
					// The link is kept locally and forwarded only once a parent is set; an earlier
					// value is not pushed later.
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
