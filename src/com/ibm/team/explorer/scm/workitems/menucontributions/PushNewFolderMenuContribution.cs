/*
 * Reuses the new-changes action for folder selections: it keeps the base class's
 * DoAddNewChangesToTeam and replaces the visibility rules.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using com.ibm.team.explorer.scm.data;
using com.ibm.team.explorer.scm.workitems.resources;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.explorer.utils;
using com.ibm.team.foundation.ui.operationrunner;

namespace com.ibm.team.explorer.scm.workitems.menucontributions
{
   internal sealed class PushNewFolderMenuContribution : PushNewFilesMenuContribution
   {
      /// <summary>
      /// Separate from the base class's private _m. GetContributions here sets only this field, and
      /// the override below reads it.
      /// </summary>
      private Memoizer _m;

      public override ICollection<ExplorerMenuItem> GetContributions(Memoizer m)
      {
         _m = m;
         // CHECK-IN TO NEW
         var createWorkItemMenuItems =
            new List<ExplorerMenuItem>
            {
               {
                  new ExplorerMenuItem(
                     ScmWinExplorerWorkItemResources.AddChangesToTeam, 
                     MenuItemType.ACTION,
                     CanShowAddNewChangesToTeam,
                     DoAddNewChangesToTeam,
                     ScmWinExplorerWorkItemResources.AddChangesToTeamHelp,
                     43,
                     ExplorerImageCollection.GetImagePath("deliver-menu.ico"))
               }
            };

         return createWorkItemMenuItems;
      }

      [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
      protected override bool CanShowAddNewChangesToTeam(IList<FileItem> items)
      {
         if (_m.PreRequisiteChecksFailed())
            return false;
         if (items.Count != 1)
            return false;
         if (_m.AllAreShared() && _m.AllHaveSameShareRoot() && (!_m.AllAreConnected()))
            return false;
         if (_m.AllAreFolders())
         {
            if (_m.AllAreShared() && _m.AllHaveSameShareRoot() &&
                _m.AllAreNew() && _m.SandboxHasDeliverTargets() && _m.NoneAreOutgoing())
               return true;
            return false;
         }
         if (_m.AllAreShared() && _m.AllHaveSameShareRoot() &&
             _m.AllAreNew() && _m.NoneAreOutgoing() && _m.AllHaveNewAncestor() &&
             _m.SandboxHasDeliverTargets())
            return true;

         return false;
      }
   }
}
