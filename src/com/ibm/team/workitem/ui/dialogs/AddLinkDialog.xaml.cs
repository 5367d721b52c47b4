/*
 * Collects a resource URL and a comment in a dialog. Both text boxes share one change handler that
 * turns the action button on or off. When the action runs, the current texts are copied into
 * ResultURL and ResultComment before the base dialog handling proceeds.
 */
using com.ibm.team.workitem.ui.resources;
using com.ibm.team.foundation.ui.dialogs;
using System.Windows.Controls;
using com.ibm.team.foundation.ui.usercontrols;
using System;

namespace com.ibm.team.workitem.ui.dialogs
{
	/// <summary>
	/// Interaction logic for AddLinkDialog.xaml
	/// </summary>
	public partial class AddLinkDialog : RTCDialog
	{		
		public string ResultURL { get; set; }
		public string ResultComment { get; set; }
		
		public AddLinkDialog( String title)
		{
			InitializeComponent();
			this.Title = title;
			
			Input_ResourceUrl.TextChanged += new TextChangedEventHandler(Input_ResourceUrl_TextChanged);
			// The comment box reuses the URL handler, so the same check runs again whenever either
			// field changes.
			Input_Comment.TextChanged += new TextChangedEventHandler(Input_ResourceUrl_TextChanged);
																			
			Label_ResourceUrl.Content = WorkItemUILibraryResources.EditorLinksTab_SVN_Message_URI;
			Label_Comment.Content = WorkItemUILibraryResources.EditorLinksTab_SVN_Message_Label;
			
			ButtonPanel.SetActionHandler(this);
		}
				
		private void Input_ResourceUrl_TextChanged(System.Object sender, TextChangedEventArgs e)
		{					
			// Enables the action only when both fields are non-empty and the URL parses as
			// absolute; text with no scheme is not absolute, so the button stays disabled.
			if(string.IsNullOrEmpty(Input_ResourceUrl.Text) || string.IsNullOrEmpty(Input_Comment.Text) || !Uri.IsWellFormedUriString(Input_ResourceUrl.Text, UriKind.Absolute))
			{
				this.DisableActionButton();
			}
			else
			{
				this.EnableActionButton();
			}
		}

		private void EnableActionButton()
		{
			ButtonPanel.EnableActionButton = true;	
		}

		private void DisableActionButton()
		{
			ButtonPanel.EnableActionButton = false;	
		}
		

		private string GetResourceUrl()
		{
			return Input_ResourceUrl.Text;									
		}
		
		private string GetComment()
		{
			return Input_Comment.Text;									
		}
		
		
        public override void PerformAction()
        {        
        	// The results are stored before base handling runs, so they are already set by the
        	// time it does.
        	ResultURL = GetResourceUrl();
        	ResultComment = GetComment();
            base.PerformAction();
        }

	}
}
