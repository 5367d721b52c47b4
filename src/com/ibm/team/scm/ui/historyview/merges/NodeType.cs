/*
 * Classifies merge-history nodes: before and after states, merges, undos, and the file changes
 * deletion, addition, rename and move.
 */
using System.Windows.Media.Effects;
using System.Windows;
using com.ibm.team.scm.ui.historyview.view;

namespace com.ibm.team.scm.ui.historyview.merges
{
    public enum NodeType
    {
        BEFORE,
        AFTER,
        MERGE,
        UNDO,
        DELETE,
        ADDITION,
        RENAME,
        MOVE
    }
}
