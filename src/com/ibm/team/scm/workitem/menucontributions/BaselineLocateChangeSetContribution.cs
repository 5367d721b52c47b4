/*
 * Offers a Locate Change Sets context-menu item, but only when every selected element is a
 * baseline wrapper. CreateMenuItems copies the selection into a typed array.
 * CreateLocateChangeSetMenu builds a LocateChangeSetHandler over that array and binds the
 * LocateChangeSets command to the handler's execute and can-execute callbacks. The same array also
 * goes out as the command parameter. Nothing is kept between calls, so each menu build gets a
 * fresh handler and item.
 */
using System.Collections.Generic;
using com.ibm.team.foundation.ui.contributionloader;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.scm.workitem.handlers;
using com.ibm.team.scm.workitem.commands;
using System.Windows.Input;
using com.ibm.team.scm.ui;
using com.ibm.team.scm.common.wrappers;

namespace com.ibm.team.scm.workitem.menucontributions
{
    /// <summary>
    /// Adds the Locate Change Sets contribution for baselines
    /// </summary>
    public class BaselineLocateChangeSetContribution : MenuContributionExtension
    {
        public BaselineLocateChangeSetContribution()
            : base(typeof(BaselineWrapper))
        {
        }

        public override void CreateMenuItems(Selection selection, ICollection<ContributedMenuItem> result)
        {
            // A mixed selection adds nothing. This check is what lets the as-casts below be read
            // as plain conversions, since as yields null for an element of any other type.
            if (selection.AreAllOfType(typeof(BaselineWrapper)))
            {
                BaselineWrapper[] wrappers = new BaselineWrapper[selection.SelectedElements.Length];
                for (int i = 0; i < selection.SelectedElements.Length; i++)
                {
                    wrappers[i] = selection.SelectedElements[i] as BaselineWrapper;
                }

                result.Add(CreateLocateChangeSetMenu(wrappers));
            }
        }

        private ContributedMenuItem CreateLocateChangeSetMenu(BaselineWrapper[] baselineWrappers)
        {
            // The handler is created for this one menu build, tied to the baselines selected at
            // that moment.
            LocateChangeSetHandler lcsHandler = new LocateChangeSetHandler(baselineWrappers);
            // In WPF, the can-execute callback decides whether the command may run when invoked,
            // alongside the fixed IsEnabled value set on the item.
            CommandBinding binding = new CommandBinding(VisualStudioScmWorkItemCommands.LocateChangeSets, lcsHandler.CmdExecuted, lcsHandler.CmdCanExecute);        
            // Configure the menu item
            ContributedMenuItem menuItem = new ContributedMenuItem()
            {
                Command = VisualStudioScmWorkItemCommands.LocateChangeSets,
                Header = com.ibm.team.workitem.ui.utils.WorkItemUIResourceUtil.LocateChangeSet_ContextMenu,
                CommandBindings = { binding },
                CommandParameter = baselineWrappers,
                MenuGroup = MenuGroup.TEAM, 
                Relevance = 9, 
                IsEnabled = true, 
                Icon = SCMImageCollection.GetImage(SCMImageCollection.LOCATECHANGESET_ICON)
            };
            return menuItem;
        }
    }
}
