using System;
using System.Collections.Generic;

namespace com.ibm.team.filesystem.client.dilemma
{
    /// <summary>
    /// The repository paths of the outgoing changes of a deliver: every change is in FileList, the
    /// additions and deletions are also listed apart, so that the ones outside the open projects can
    /// be reported before the deliver runs.
    /// </summary>
    public class PartialDeliverDilemma
    {
        public List<String> FileList { get; private set; }

        public List<String> AdditionList { get; private set; }

        public List<String> DeletionList { get; private set; }

        public PartialDeliverDilemma()
        {
            FileList = new List<String>();
            AdditionList = new List<String>();
            DeletionList = new List<String>();
        }
    }
}
