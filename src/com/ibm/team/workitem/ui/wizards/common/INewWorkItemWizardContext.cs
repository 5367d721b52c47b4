using System.Collections.Generic;
using com.ibm.team.process.common;
using com.ibm.team.workitem.ui.explorer.attributes;

namespace com.ibm.team.workitem.ui.wizards.common
{
    /// <summary>
    /// The choices the pages of the new work item wizard share: the project area and the work
    /// item type picked so far.
    /// </summary>
    public interface INewWorkItemWizardContext
    {
        ProjectAreaWorkingCopy ProjectArea { get; set; }

        WorkItemType Type { get; set; }

        ProjectAreaWorkingCopy LastProjectAreaUsed { get; set; }

        List<ProjectAreaWorkingCopy> AvailableProjectAreas { get; }
    }
}
