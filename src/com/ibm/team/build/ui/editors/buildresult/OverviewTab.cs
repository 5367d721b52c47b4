/*
 * Shows a build result's overview by binding the view to BeData's overview object, and reports
 * user edits to the editor. Initialize detaches the tag-text and delete-allowed handlers while it
 * sets the DataContext, so filling the controls from the binding does not mark the page dirty,
 * then reattaches them. After that, each edit calls RaisePageDirty on the controller. Hyperlink
 * clicks are handed to the contribution object stored in the link's Tag, and resizing the
 * contribution list splits its width between two columns.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Documents;

using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.build.data;
using com.ibm.team.build.resources;

namespace com.ibm.team.build.ui.editors.buildresult
{
	/// <summary>
	/// Interaction logic for overviewtab.xaml
	/// </summary>
	internal partial class OverviewTab : BuildEditorContributionTab
	{
		public OverviewTab(BuildResultEditorData be_data) : base (BuildUIResources.OverviewTab, be_data)
		{
			InitializeComponent();
		}

		public override void Initialize()
		{
			DisableTab();
			
			// Shut off the event listeners before updating the UI
			Text_Tags.TextChanged -= Tags_TextChanged;
			Delete_allowed_checkbox.Click -= DeleteAllowed_Clicked;
			
			this.DataContext = this.BeData.BrOverviewViewOject;
			
			// Enable the event listeners
			Text_Tags.TextChanged += Tags_TextChanged;
			Delete_allowed_checkbox.Click += DeleteAllowed_Clicked;
			
			EnableTab();
		}
		
		private void Tags_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
		{
			if (this.BeData != null)
				this.BeData.GetController().RaisePageDirty(sender, e);
		}
		
		private void DeleteAllowed_Clicked(object sender, RoutedEventArgs e)
		{
			if (this.BeData != null)
				this.BeData.GetController().RaisePageDirty(sender, e);
		}
		
		private void Hyperlink_Click(Object sender, RoutedEventArgs e)
		{
			if (e.Source == null) return;

			try
			{
				// If Source is not a Hyperlink, link is null and the resulting exception is caught
				// and traced below.
				Hyperlink link = e.Source as Hyperlink;
				
				// Links whose Tag is not a BuildContributionViewObject are ignored.
				BuildContributionViewObject iber = link.Tag as BuildContributionViewObject;
				if (iber != null)
				{			
					iber.Clicked();
				}
			}
			catch (Exception exc)
			{
				RTCTrace.Exception(exc);
			}
		}

		public override void Dispose()
		{
			//do nothing
		}

		public override void DisableTab()
		{
			this.IsEnabled = false;
		}

		public override void EnableTab()
		{
			this.IsEnabled = true;
		}

		private void Contribution_list_view_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			try
			{
				ListView list_view = sender as ListView;
				GridView grid_view = list_view.View as GridView;
				
				// Leaves room for the vertical scrollbar before splitting 30/70; for example, 500
				// wide with a 17-pixel scrollbar gives 483, so the columns get 144.9 and 338.1.
				Double width = (list_view.ActualWidth - System.Windows.SystemParameters.VerticalScrollBarWidth);
				Double col_0_percent = 0.30; 
				Double col_1_percent = 1.00 - col_0_percent;
			
				grid_view.Columns[0].Width = col_0_percent * width;
				grid_view.Columns[1].Width = col_1_percent * width;
			}
			catch (NullReferenceException exc)
			{
				RTCTrace.Exception(exc);
			}
			catch (IndexOutOfRangeException exc)
			{
				RTCTrace.Exception(exc);
			}
		}
	}
}
