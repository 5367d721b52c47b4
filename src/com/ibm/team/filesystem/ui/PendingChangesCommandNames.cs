using System;
using System.Linq;

namespace com.ibm.team.filesystem.ui
{
    /// <summary>
    /// These pending changes command names are referenced in others dlls (contributions from dlls) that do not have access to
    /// the dll that contains the PCCommands class.
    /// </summary>
    public static class PendingChangesCommandNames
    {
        /// <summary>
        /// These values must stay identical to the command names used where the commands are
        /// defined, or contributed menu items will not bind.
        /// </summary>
        public const String AcceptChangeSets = "Accept";
        public const String ReverseChangeSets = "ReverseChangeSets";
        public const String EditComment = "EditChangeSetComment";
        public const String CopyUrl = "Command_CopyURL";
        public const String AssociateWorkItem = "AssociateWorkItem";
        public const String RemoveWorkItem = "RemoveWorkItem";
    }
}
