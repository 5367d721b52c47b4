/*
 * A command handler bound to Cmd_ShowChangeSummary that opens a fixed set of change sets in the
 * change summary view. A menu contribution creates it with the selected change sets and a view
 * provider, then reads ContributedMenuItem, which builds a new menu item on every read.
 * ChangeSummaryUtil validates the change sets, and that one check decides whether the item is
 * enabled and wired to this handler's binding, what CanExecute answers, and whether PerformExecute
 * goes ahead. When it runs, execution gets the view from the provider, enables its save-change-log
 * menu and then hands it the change sets.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;

using com.ibm.team.filesystem.changesummary.commands;
using com.ibm.team.filesystem.changesummary.resources;
using com.ibm.team.filesystem.changesummary.ui;
using com.ibm.team.filesystem.changesummary.util;
using com.ibm.team.filesystem.changesummary.view;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.registry;

using Controls=System.Windows.Controls;

namespace com.ibm.team.filesystem.changesummary.handler
{
	public class OpenChangeSummaryItemHandler : CommandHandler, com.ibm.team.filesystem.ui.IMenuItemProvider
	{
		private readonly ChangeSetWrapper[] m_changeSetWrappers;
		private readonly IChangeSummaryViewProvider m_csViewProvider;

		public ContributedMenuItem ContributedMenuItem
		{
			get	{ return GetContributedMenuItem(); }
		}
		
		public OpenChangeSummaryItemHandler(System.Windows.DependencyObject parentControl, IChangeSummaryViewProvider csViewProvider, ChangeSetWrapper[] changeSetWrapper)
			: base(parentControl, ChangeSummaryViewCommands.Cmd_ShowChangeSummary)
		{
			m_csViewProvider = csViewProvider;
			m_changeSetWrappers = changeSetWrapper;
		}

		#region implementation of IMenuItemProvider
		/// <summary>
		/// When validation fails, the item is still returned, disabled and with no command or
		/// binding, so it shows greyed out instead of being left out.
		/// </summary>
		public ContributedMenuItem GetContributedMenuItem()
		{
			ContributedMenuItem item = new ContributedMenuItem();
			item.Header			  = ChangeSummaryViewResources.OpenInChangeSummaryView_Menu;
			item.Icon				 = ImagePool.GetImage("change_summary.gif");
			item.CommandParameter	= null;
			item.MenuGroup		   = MenuGroup.NONE;
			item.Relevance		   = 9;
			bool valid = ChangeSummaryUtil.ValidateInputChangeSets(m_changeSetWrappers);
			if (valid)
			{
				item.CommandBindings.Add(this.Binding);
				item.Command = ChangeSummaryViewCommands.Cmd_ShowChangeSummary;
				item.IsEnabled = true;
			}
			else
			{
				item.IsEnabled = false;
			}
			return item;
		}
		#endregion

		public override String ActionTitle
		{
			get { return ChangeSummaryViewResources.OpenInChangeSummaryView_Menu; }
		}

		protected override string ErrorMessage
		{
			get	{ return ChangeSummaryViewResources.ErrorFetchingConsolidatedChangesReport; }
		}
		
		/// <summary>
		/// Each failed precondition is traced at error level and the method returns without showing
		/// anything. Checking in this order means the view exists before its menu is enabled and
		/// the summary is shown.
		/// </summary>
		protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args)
		{
			if (m_csViewProvider == null)
			{
				RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "OpenChangeSummaryItemHandler.PerformExecute(): Invalid event argument or type");
				return;
			}
			ChangeSummaryView view = m_csViewProvider.GetChangeSummaryView();
			if (view == null)
			{
				RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "OpenChangeSummaryItemHandler.PerformExecute(): Error finding the change summary view");
				return;
			}
			bool valid = ChangeSummaryUtil.ValidateInputChangeSets(m_changeSetWrappers);
			if (valid == false)
			{
				RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "OpenChangeSummaryItemHandler.PerformExecute(): One or more data is invalid");
				return;
			}

			// set the ChangeLog menu
			view.EnableSaveChangeLogMenu();

			// show the change summary
			view.ShowChangeSummary(m_changeSetWrappers);
		}

		/// <summary>
		/// The command can run exactly when the change sets given at construction pass the same
		/// validation used for the menu item.
		/// </summary>
		protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
		{
			bool valid = ChangeSummaryUtil.ValidateInputChangeSets(m_changeSetWrappers);
			return valid;
		}
	}
}
