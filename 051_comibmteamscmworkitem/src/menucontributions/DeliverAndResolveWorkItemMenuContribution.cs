using System.Collections.Generic;
using System.Collections;
using com.ibm.team.foundation.ui.contributionloader;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.workitem.handlers;
using com.ibm.team.scm.workitem.util;
using com.ibm.team.scm.workitem.boot;
using com.ibm.team.workitem.ui.editor.impl;
using com.ibm.team.repository.common.query;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client;
using com.ibm.team.workitem.common.query;
using com.ibm.team.workitem.ui.utils;
using com.ibm.team.foundation.ui.workbench.framework;
using System.Windows.Controls;
using com.ibm.team.foundation.ui.selection;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common.model;
using com.ibm.team.foundation.ui.utils;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.workitem.common.wrapper;
using com.ibm.team.foundation.common.util;
using com.ibm.team.workitem.common.util;
using System.Windows.Automation;
using com.ibm.team.foundation.core.services;
using com.ibm.team.foundation.common.reporting;
using com.ibm.team.repository.common.util;
using com.ibm.team.repository.common.services.query;
using com.ibm.team.workitem.common;
using com.ibm.team.foundation.annotations;
using com.ibm.team.workitem.ui;
using com.ibm.team.scm.common.events;
using com.ibm.team.scm.workitem.picker;
using com.ibm.team.repository.client.json;
using com.ibm.team.workitem.common.@internal;
using com.ibm.team.scm.ui;
using com.ibm.team.foundation.ui.@internal.services;
using com.ibm.team.scm.workitem.model;
using com.ibm.team.scm.workitem.command;
using com.ibm.team.process.common;
using com.ibm.team.foundation.ui.search.data;
using com.ibm.team.foundation.ui.search;
using com.ibm.team.workitem.ui.common.search;
using com.ibm.team.foundation.ui.@internal.search;
using com.ibm.team.foundation.ui.services;
using com.ibm.team.scm.ui.util;
using com.ibm.team.scm.ui.api;
using com.ibm.team.filesystem.ui;
using com.ibm.team.foundation.annotations.visibility;
using com.ibm.team.scm.workitem.commands;
using com.ibm.team.filesystem.ui.browse;
using com.ibm.team.scm.workitem.util.providers;
using com.ibm.team.scm.common.exceptions;
using com.ibm.team.scm.common;
using com.ibm.team.workitem.ui.navigator.parts;
using com.ibm.team.workitem.ui.widgets.nested;
using com.ibm.team.workitem.common.expression;
using com.ibm.team.foundation.ui.controls;
using com.ibm.team.scm.workitem.common;
using com.ibm.team.scm.common.dto;
using com.ibm.team.scm.client.ui;
using FW = com.ibm.team.foundation.common;
using com.ibm.team.scm.workitem.menucontributions;
using com.ibm.team.foundation.ui.contextmenu;
using com.ibm.team.workitem.ui.operations.opentype;
using com.ibm.team.workitem.ui.operations;
using com.ibm.team.workitem.ui.editor.parts.details;
using System.Windows;
using com.ibm.team.workitem.ui.wrappers;

namespace com.ibm.team.scm.workitem.menucontributions
{
    /// <summary>
    /// Adds the <b>Deliver and Resolve Work Item</b> contribution
    /// </summary>
    public class DeliverAndResolveWorkItemMenuContribution : MenuContributionExtension
    {
        public DeliverAndResolveWorkItemMenuContribution() :
            base(typeof(ChangeSetWrapper))
        {
        }

        /// <summary>
        /// Offers Deliver and Resolve only for change sets selected in the Pending Changes view.
        /// </summary>
        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {

            // we only care if everything is a change set
            if (!selection.AreAllOfType(typeof(ChangeSetWrapper)))
                return;

            // Only care about selections in Pending Changes
            AbstractPendingChangesControl pendingChangesView = selection.ParentView as AbstractPendingChangesControl;
            // Change sets shown in other views, such as history or search, get no entry because
            // the handler needs this view.
            if (pendingChangesView == null)
            {
                return;
            }

            List<ChangeSetWrapper> changeSets = new List<ChangeSetWrapper>(selection.SelectedElements.Length);
            // Every element is a ChangeSetWrapper after the type check, so the cast in the foreach
            // cannot throw.
            foreach (ChangeSetWrapper wrapper in selection.SelectedElements)
            {
                changeSets.Add(wrapper);
            }
            // An empty selection passes AreAllOfType; without this return the handler would get an
            // empty list.
            if (changeSets.Count == 0)
            {
                return;
            }

            // not offered for change sets shown in the change completion control
            if (changeSets[0].ViewHint == com.ibm.team.foundation.core.wrappers.WrapperViewContext.CHANGE_COMPLETION_CONTROl)
            {
                return;
            }

            ContributedMenuItem menu = new ContributedMenuItem();
            menu.Header = com.ibm.team.filesystem.ui.util.FilesystemUIResourceUtil.DeliverAndResolveWorkItem_Menu;
            menu.MenuGroup = MenuGroup.TEAM_CHOICES;
            // TEAM_CHOICES with relevance 9 places the entry by the other team actions rather than
            // in the SCM group.
            menu.Relevance = 9;

            // a command handler that works for ChangeSetWrappers
            DeliverAndResolveWorkItemHandler handler = new DeliverAndResolveWorkItemHandler(pendingChangesView, changeSets);
            menu.Command = handler.Command;
            menu.CommandBindings.Add(handler.Binding);
            result.Add(menu);
        }
    }
}
