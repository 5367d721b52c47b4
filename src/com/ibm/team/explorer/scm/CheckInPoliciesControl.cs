/*
 * Console page for three check-in policies held by the shell preferences manager: automatic
 * check-in, partial check-in, and the file count above which a check-in warns. The constructor
 * builds the layout in code, leaves the page collapsed, fills the fields from the stored policies
 * and subscribes to the console's SavePreferences event. That event refills the fields after a
 * save until Cleanup unsubscribes. Save checks the count, copies the fields into the policies and
 * stores them, while Restore Defaults changes only the fields. Navigation, the top panel,
 * validation messages and link texts go to the parent page and do nothing until ParentControl is
 * set.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.explorer.admin.resources;
using com.ibm.team.foundation.core.explorer.events;
using com.ibm.team.foundation.core.explorer.preferences;
using com.ibm.team.foundation.ui;

namespace com.ibm.team.explorer.scm
{
	/// <summary>
	/// Console page of the check-in policies (automatic check-in, partial check-in, the number of
	/// files above which a check-in warns), shown by the preferences view as its child page. Save
	/// stores the policies in the shell preferences; Cancel refills the page and goes back.
	/// </summary>
	public class CheckInPoliciesControl : UserControl, ISharedPageControl
	{
		private readonly CheckBox autoCheckIn = new CheckBox { Content = "Check in changes automatically", Margin = new Thickness(0, 2, 0, 2) };
		private readonly CheckBox allowPartialCheckIn = new CheckBox { Content = "Allow partial check-in", Margin = new Thickness(0, 2, 0, 2) };
		/// <summary>
		/// Holds the threshold as free text; it is parsed and checked only on Save.
		/// </summary>
		private readonly TextBox numberOfFilesExceeds = new TextBox { Width = 60 };
		private ISharedPageControl parentControl;
		private bool initialized;
		private string thirdLevelLink;
		private string fourthLevelLink;

		public CheckInPoliciesControl()
		{
			StackPanel files = new StackPanel { Orientation = Orientation.Horizontal };
			files.Children.Add(new Label { Content = "Warn when a check-in holds more files than:" });
			files.Children.Add(numberOfFilesExceeds);
			StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
			buttons.Children.Add(NewButton("Save", OnSave));
			buttons.Children.Add(NewButton("Cancel", OnCancel));
			buttons.Children.Add(NewButton("Restore Defaults", OnRestoreDefaults));
			StackPanel page = new StackPanel { Margin = new Thickness(8) };
			page.Children.Add(autoCheckIn);
			page.Children.Add(allowPartialCheckIn);
			page.Children.Add(files);
			page.Children.Add(buttons);
			Content = page;
			// Starts hidden; MakeVisible shows it when the parent page moves here.
			Visibility = Visibility.Collapsed;
			Fill();
			// Refills the fields whenever the console saves preferences, and stays subscribed
			// until Cleanup.
			AdminConsoleEventsMediator.DefaultInstance.SavePreferences += OnPreferencesSaved;
		}

		private static Button NewButton(string label, RoutedEventHandler click)
		{
			Button button = new Button { Content = label, Margin = new Thickness(4, 0, 4, 0) };
			button.Click += click;
			return button;
		}

		private void Fill()
		{
			CheckInPolicies policies = RTCShellPreferencesManager.DefaultInstance.GetCheckInPolicies();
			autoCheckIn.IsChecked = policies.AutoCheckIn;
			allowPartialCheckIn.IsChecked = policies.AllowPartialCheckIn;
			numberOfFilesExceeds.Text = policies.NumberOfFilesExceeds.ToString();
		}

		private void OnPreferencesSaved(object sender, EventArgs e)
		{
			Fill();
		}

		private void OnSave(object sender, RoutedEventArgs e)
		{
			int files;
			// "12" is accepted, but "", "1.5", "-1" or a number beyond int.MaxValue stops the save
			// with nothing stored. Before ParentControl is set the message goes nowhere, so the
			// save just does nothing.
			if (!int.TryParse(numberOfFilesExceeds.Text, out files) || files < 0)
			{
				SetValidationError("The number of files must be a whole number of 0 or more.");
				return;
			}
			ClearValidationError();
			// The fields are written into the object the manager hands back, and then
			// StoreCheckInPolicies is called without arguments. An unset or indeterminate check
			// box counts as false.
			CheckInPolicies policies = RTCShellPreferencesManager.DefaultInstance.GetCheckInPolicies();
			policies.AutoCheckIn = autoCheckIn.IsChecked == true;
			policies.AllowPartialCheckIn = allowPartialCheckIn.IsChecked == true;
			policies.NumberOfFilesExceeds = files;
			RTCShellPreferencesManager.DefaultInstance.StoreCheckInPolicies();
		}

		private void OnCancel(object sender, RoutedEventArgs e)
		{
			// Reading the stored policies again drops every unsaved edit, including defaults put
			// in by Restore Defaults.
			Fill();
			ClearValidationError();
			if (initialized)
			{
				ParentControl.MakeVisible();
			}
		}

		/// <summary>
		/// Puts the default policies into the page only; nothing is stored until Save.
		/// </summary>
		private void OnRestoreDefaults(object sender, RoutedEventArgs e)
		{
			bool allowPartial, auto;
			int files;
			RTCShellPreferencesManager.DefaultInstance.GetDefaultCheckInPolicies(out allowPartial, out auto, out files);
			autoCheckIn.IsChecked = auto;
			allowPartialCheckIn.IsChecked = allowPartial;
			numberOfFilesExceeds.Text = files.ToString();
		}

		public void MakeVisible()
		{
			Visibility = Visibility.Visible;
			SetTopPanel(WinExplorerConsoleResources.Help_Checkin_Policies_Title, WinExplorerConsoleResources.CheckinPolicies_Tooltip);
			// LinksHandler must be set before this page is shown, or this line throws.
			LinksHandler.CurrentPage = this;
			ThirdLevelLink = WinExplorerConsoleResources.Help_Checkin_Policies_Title;
			// This page has no deeper level, so the fourth-level link is cleared.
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
				// The first-level link goes two pages up, to the parent's own parent.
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
		/// The third-level link names this page, so there is nowhere to go.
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
			AdminConsoleEventsMediator.DefaultInstance.SavePreferences -= OnPreferencesSaved;
		}

		public ISharedPageControl ParentControl
		{
			get { return parentControl; }
			set
			{
				parentControl = value;
				// Any assignment, even of null, turns on the forwarding in the methods and link
				// setters.
				initialized = true;
			}
		}

		public BrowseLinksHandler LinksHandler { get; set; }

		/// <summary>
		/// The first two link levels belong to the console and the preferences view.
		/// </summary>
		public string FirstLevelLink
		{
			// Reading or writing either of the first two levels throws NotSupportedException.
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
					// A link set before ParentControl is kept only locally and is not pushed when
					// the parent arrives later.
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
