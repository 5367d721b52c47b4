using System;
using System.Collections.Generic;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.core;

namespace com.ibm.team.filesystem.client.dilemma
{
    /// <summary>
    /// What an operation does when the sandbox is out of sync with its workspace. By default it
    /// stops, with or without pending changes, and the result lists the out-of-sync shares.
    /// </summary>
    public class OutOfSyncDilemma
    {
        public ParmsOutOfSyncInstructions Instruction { get; private set; }

        public OutOfSyncDilemma()
        {
            Instruction = new ParmsOutOfSyncInstructions();
            Instruction.outOfSyncWithPendingChanges = DilemmaInstructions.CANCEL;
            Instruction.outOfSyncNoPendingChanges = DilemmaInstructions.CANCEL;
        }

        /// <summary>
        /// The message followed by one line per out-of-sync share: its component and its path in
        /// the sandbox. Shares without a path show the component only.
        /// </summary>
        public static String CreateMessageDetails(String message, ShareDTO[] outOfSyncShares)
        {
            List<String> lines = new List<String>();
            lines.Add(message);
            if (outOfSyncShares != null)
            {
                foreach (ShareDTO share in outOfSyncShares)
                {
                    if (share == null)
                    {
                        continue;
                    }
                    String path = (share.Path != null && share.Path.Segments != null) ? String.Join("/", share.Path.Segments) : null;
                    lines.Add(String.IsNullOrEmpty(path) ? share.ComponentName : share.ComponentName + ": " + path);
                }
            }
            return String.Join(Environment.NewLine, lines.ToArray());
        }
    }
}
