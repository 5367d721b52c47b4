/*
 * Immutable key pairing a component item id with a workspace item id, with value equality so it
 * can index hash-based collections.
 */
using com.ibm.team.repository.common;

namespace com.ibm.team.filesystem.ui.sandboxexplorer
{
    public sealed class ChangeSetKey
    {
        public readonly string ComponentItemId;
        public readonly string WorkspaceItemId;

        public ChangeSetKey(string componentItemId, string workspaceItemId)
        {
            WorkspaceItemId = workspaceItemId;
            ComponentItemId = componentItemId;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (obj == this)
            {
                return true;
            }

            var key = obj as ChangeSetKey;

            if (null == key)
            {
                return false;
            }

            // Both ids must match by case-sensitive string equality; a key with the same two ids
            // swapped is not equal.
            return (key.ComponentItemId.Equals(ComponentItemId) && key.WorkspaceItemId.Equals(WorkspaceItemId));
        }

        public override int GetHashCode()
        {
            int compIt = ComponentItemId.GetHashCode();
            int ws = WorkspaceItemId.GetHashCode();

            // The low 16 bits of the component hash go to the top half and the top 16 bits of the
            // workspace hash go to the bottom half; the mask drops the sign bits that the
            // arithmetic shift copies in, so hashes 0x00012345 and 0x6789ABCD give 0x23456789.
            int left32 = compIt << 16;
            int right32 = (ws >> 16) & 0xFFFF;
            try
            {
                return left32 | right32;
            }
            catch (System.Exception)
            {
                return compIt;
            }
        }
    }
}
