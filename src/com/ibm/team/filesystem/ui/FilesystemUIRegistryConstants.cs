using com.ibm.team.foundation.ui.registry;

namespace com.ibm.team.filesystem.ui
{
    /// <summary>
    /// Menu groups of the port editor's entries: the actions on the changes of the current port
    /// go with the other change actions, those on the queue of pending ports with new and remove.
    /// </summary>
    public class FilesystemUIRegistryConstants
    {
        public const MenuGroup MenuGroup_PortAll = MenuGroup.CHANGES;
        public const MenuGroup MenuGroup_PortStream = MenuGroup.NEW_OR_REMOVE;
    }
}
