using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.util;

using com.ibm.team.plans.client;
using com.ibm.team.plans.data;
using com.ibm.team.plans.resources;
using com.ibm.team.plans.util;

using com.ibm.team.foundation.core.operationrunner;

using com.ibm.team.process.common;

using com.ibm.team.repository.common;
using com.ibm.team.repository.client;

using com.ibm.team.vs.@internal.service.dto;
using com.ibm.team.plans.client.wrappers;

namespace com.ibm.team.plans.commands 
{
	/// <summary>
	/// Command handlers to respond to event handlers for the commands available in Plans UI
	/// Class to wrap the event handlers
	/// </summary>
	public class PlansUICommandHandlers
	{
		#region Refresh Plans Folder command handlers
		public static CommandBinding CreateRefreshPlansFolderCommandBinding()
		{
			return new CommandBinding(PlansUICommands.RefreshPlansFolder,
																CmdExecuted_Refresh, CmdCanExecute_Refresh);
		}

		private static void CmdCanExecute_Refresh(object sender, CanExecuteRoutedEventArgs e)
		{
			// Refresh is always enabled; the execute handler does the null checks instead.
			e.CanExecute = true;
			
			return;
		}
		
		private static void CmdExecuted_Refresh(object sender, ExecutedRoutedEventArgs e)
		{
			object parameter = e.Parameter;
			
			if (parameter is TreeView)
			{
				TreeView plansTreeView = (TreeView)parameter;
				// Only a selected PlansTreeViewItem is refreshed; any other selection or no
				// selection does nothing.
				PlansTreeViewItem plansFolderTreeViewItem =
														plansTreeView.SelectedItem as PlansTreeViewItem;
				if (plansFolderTreeViewItem !=null)
				{
					PlansTreeViewDataProvider dataProvider =
																PlansUtil.GetDataProvider(plansFolderTreeViewItem);
					
					PlansUtil.RefreshPlans(plansFolderTreeViewItem, dataProvider,
																plansTreeView.Dispatcher);
				}
			}
		}
		#endregion
		
		#region Open Plan command handlers
		/// <summary>
		/// Create Open Plan cmd event handler
		/// </summary>
		/// <returns>CommandBinding Object</returns>
		public static CommandBinding CreateOpenPlanResultCommandBinding()
		{
			return new CommandBinding(PlansUICommands.OpenPlanResult,
								CmdExecuted_OpenPlan, CmdCanExecute_OpenPlan);
		}

		/// <summary>
		/// Determines whether the Open Plan command can execute
		/// </summary>
		/// <param name="sender">Source of the event</param>
		/// <param name="e">CanExecuteRoutedEventArgs that contains the event data</param>
		private static void CmdCanExecute_OpenPlan(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = true;

			return;
		}

		/// <summary>
		/// Command Handler for the event when hyperlink is clicked
		/// </summary>
		/// <param name="sender">Source of the event</param>
		/// <param name="e">ExecutedRoutedEventArgs that contains the event data</param>
		private static void CmdExecuted_OpenPlan(object sender, ExecutedRoutedEventArgs e)
		{
			PlanWrapper wrapper = e.Parameter as PlanWrapper;
			if (wrapper !=null)
			{
				PlansUtil.ShowPlanPage(wrapper);
			}
		}
		#endregion
		
		#region Copy Plan URL command handlers
		/// <summary>
		/// Create Copy Plan URL cmd event handler
		/// </summary>
		/// <returns>CommandBinding Object</returns>
		public static CommandBinding CreateCopyPlanUrlCommandBinding()
		{
			return new CommandBinding(PlansUICommands.CopyPlanURL,
								CmdExecuted_CopyPlanURL, CmdCanExecute_CopyPlanURL);
		}

		/// <summary>
		/// Determines whether the Copy Plan URL command can execute
		/// </summary>
		/// <param name="sender">Source of the event</param>
		/// <param name="e">CanExecuteRoutedEventArgs that contains the event data</param>
		private static void CmdCanExecute_CopyPlanURL(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = true;

			return;
		}

		/// <summary>
		/// Command Handler that copies the plan URL onto the clipboard
		/// </summary>
		/// <param name="sender">Source of the event</param>
		/// <param name="e">ExecutedRoutedEventArgs that contains the event data</param>
		private static void CmdExecuted_CopyPlanURL(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				// A parameter that is not a PlanWrapper is ignored without any message.
				PlanWrapper wrapper = e.Parameter as PlanWrapper;
				if (wrapper != null)
				{
					ClipboardUtils.CopyUrlToClipboard(wrapper.WebURI);
				}
			}
			catch (Exception exception)
			{
				MessageDetails details = new MessageDetails(exception.Message);
				MessageDialog.Error(CommonMessages.ERROR_TITLE, details);
			}
		}
		#endregion

		#region Create Plan command handlers
		/// <summary>
		/// Create Plan cmd event handler
		/// </summary>
		/// <returns>CommandBinding Object</returns>
		public static CommandBinding CreatePlanCommandBinding() 
		{
			return new CommandBinding(PlansUICommands.CreatePlan,
								CmdExecuted_CreatePlan, CmdCanExecute_CreatePlan);
		}

		/// <summary>
		/// Determines whether the Create Plan command can execute
		/// </summary>
		/// <param name="sender">Source of the event</param>
		/// <param name="e">CanExecuteRoutedEventArgs that contains the event data</param>
		private static void CmdCanExecute_CreatePlan(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = true;

			return;
		}

		/// <summary>
		/// Command Handler that opens the plan creation form in the web browser
		/// </summary>
		/// <param name="sender">Source of the event</param>
		/// <param name="e">ExecutedRoutedEventArgs that contains the event data</param>
		private static void CmdExecuted_CreatePlan(object sender, ExecutedRoutedEventArgs e)
		{
			object parameter = e.Parameter;
			if (parameter is TreeView)
			{
				TreeView plansTreeView = (TreeView)parameter;
				// GetProjectArea receives null when the selection is not a PlansTreeViewItem;
				// nothing is opened when no project area comes back.
				ProjectAreaWorkingCopy pArea = PlansUtil.GetProjectArea(plansTreeView.SelectedItem as PlansTreeViewItem);
				if (pArea != null)
				{
					PlansUtil.OpenInWebBrowser(GetCreatePlanURI(pArea));
				}
			}
		}
		
		/// <summary>
		/// Generates the URI for invoking the plans create form
		/// </summary>
		/// <param name="pArea">Project area working copy</param>
		/// <returns>URI/URL for the plans form</returns>
		private static string GetCreatePlanURI(ProjectAreaWorkingCopy pArea )
		{
			string url = null;
			if (pArea != null)
			{
				// RepositoryURI is not checked for null, so a project area whose connection has no
				// URI throws here.
				url = pArea.Parent.ConnectionInfo.RepositoryURI;
				if (!url.EndsWith("/"))
				{
					url = url + "/";
				}
				// The name is escaped so spaces and '#' cannot break the path or start the
				// fragment early; a null name skips escaping and is concatenated as an empty
				// string.
				string projectAreaName = ((ProcessAreaDTO)pArea.DTO).Name == null ? ((ProcessAreaDTO)pArea.DTO).Name : Uri.EscapeDataString(((ProcessAreaDTO)pArea.DTO).Name);
				url = url + "web/projects/" + projectAreaName + "#action=com.ibm.team.apt.createPlan";
			}
			
			return url;
		}
		#endregion
	}
}
