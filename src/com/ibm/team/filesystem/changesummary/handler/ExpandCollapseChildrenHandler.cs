/*
 * Provides a context menu command that expands or collapses a given set of change summary tree
 * nodes. The constructor fixes the nodes, the direction and the menu text. Executing applies that
 * one direction to every node through ChangeSummaryUtil.ExpandCollapseNodes. The command is
 * enabled only once the view's data model has loaded a page other than the initial one.
 */
using System.Drawing;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

using com.ibm.team.filesystem.changesummary.commands;
using com.ibm.team.filesystem.changesummary.data;
using com.ibm.team.filesystem.changesummary.resources;
using com.ibm.team.filesystem.changesummary.util;
using com.ibm.team.filesystem.changesummary.view;
using com.ibm.team.filesystem.ui;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.filesystem.changesummary.handler
{
    public class ExpandCollapseChildrenHandler : CommandHandler, IMenuItemProvider
    {
        private readonly ICollection<ChangeSummaryTreeItem> m_changeSummaryTreeNodes;
        private readonly ChangeSummaryView m_csView;
        
        /// <summary>
        /// Whether to expand or collapse 
        /// </summary>
        private readonly bool m_bToExpand = true;
        /// <summary>
        /// Used as both ActionTitle and the menu header. When it is empty the header falls back to
        /// the ExpandChildren resource, but ActionTitle stays empty.
        /// </summary>
        private readonly string m_menuText = string.Empty;

        public ExpandCollapseChildrenHandler(DependencyObject parentControl, ChangeSummaryView csView, ICollection<ChangeSummaryTreeItem> treeNodes,
                                            bool bToExpand, string menuText)
            : base(parentControl, ChangeSummaryViewCommands.Cmd_ExpandCollapseChildren)
        {
            m_csView = csView;
            m_changeSummaryTreeNodes = treeNodes;
            m_bToExpand = bToExpand;
            m_menuText = menuText;
        }

        public override string ActionTitle
        {
            get
            {
                return m_menuText;
            }
        }

        protected override string ErrorMessage
        {
            get 
            {
                 return string.Empty; 
            }
        }

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args)
        {
            // A null collection is traced and ignored; an empty one does nothing.
            if(m_changeSummaryTreeNodes == null)
            {
                RTCTrace.Msg(TraceLevel.Error, "ExpandCollapseChildrenHandler.PerformExecute(): Null collection of tree nodes");
                return;
            }

            foreach(ChangeSummaryTreeItem choice in m_changeSummaryTreeNodes)
            {
                ChangeSummaryUtil.ExpandCollapseNodes(choice, m_bToExpand);
            }
            return;
        }

        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            // m_csView is read on every CanExecute query, so the view passed to the constructor
            // must be non-null.
            return (m_csView.DataModel.LoadedPage != ChangeSummaryPage.InitialPage);
        }

        public ContributedMenuItem GetContributedMenuItem()
        {
            ContributedMenuItem menuItem = new ContributedMenuItem();
            menuItem.Header = string.IsNullOrEmpty(m_menuText) ? ChangeSummaryViewResources.ExpandChildren : m_menuText;
            menuItem.Icon = null;
            menuItem.CommandParameter = null;
            menuItem.MenuGroup = MenuGroup.WORKING_ITEM_B;
            menuItem.Relevance = 9;
            // The handler's Binding is attached to the menu item so the shared command reaches
            // this instance. IsEnabled is fixed to true here; actual availability comes from
            // EvaluateCanExecute.
            menuItem.CommandBindings.Add(Binding);
            menuItem.Command = ChangeSummaryViewCommands.Cmd_ExpandCollapseChildren;
            menuItem.IsEnabled = true;
            return menuItem;
        }
    }
}
