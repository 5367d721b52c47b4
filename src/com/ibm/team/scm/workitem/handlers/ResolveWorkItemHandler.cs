/*
 * Offers a command that resolves a fixed list of work items through a ResolveWorkItemOperation,
 * enabled only when the list is non-empty and all items come from one repository.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.scm.workitem.commands;
using com.ibm.team.scm.workitem.operations;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.filesystem.ui.util;

namespace com.ibm.team.scm.workitem.handlers {
  public class ResolveWorkItemHandler : OperationCommandHandler {
    /// <summary>
    /// Fixed at construction; both enablement and the operation use this list, not the current
    /// selection.
    /// </summary>
    List<PcWorkItemWrapper> wrapperList;

    public ResolveWorkItemHandler(DependencyObject control, List<PcWorkItemWrapper> wrapperList) :
                                            base(control, ScmWorkItemCommands.ResolveWorkItem) { this.wrapperList = wrapperList; }

    public override String ActionTitle {
      get { return FilesystemUIResourceUtil.ResolveWorkItems; }
    }
    protected override String ErrorMessage {
      get { return FilesystemUIResourceUtil.ProblemResolvingWorkItems; }
    }

    protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea) {
      return new ResolveWorkItemOperation(wrapperList);
    }

    protected override Boolean EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args) {
      if (wrapperList == null || wrapperList.Count == 0) {
        return false;
      }
      // For several items, each repository URL is compared with the first. For example, two items
      // from one URL and one from another disable the command.
      if (wrapperList.Count > 1) {
        String firstRepoURL = null;
        foreach (PcWorkItemWrapper wrapper in wrapperList) {
          String wrapperURL = wrapper.RepositoryURL;
          if (firstRepoURL == null) {
            firstRepoURL = wrapperURL;
          }
          else if (!(firstRepoURL.Equals(wrapperURL))) {
            return false;
          }
        }
      }
      return true;
    }
  }
}
