using System;
using System.Collections.Generic;
using com.ibm.team.build.data;
using com.ibm.team.build.util;
using com.ibm.team.foundation.ui;

namespace com.ibm.team.build.ui.util
{
    /// <summary>
    /// A node of the compile tab's tree: a component, contribution, package, source file or
    /// problem, with the numbers of errors and warnings below it. The handle is the compile
    /// wrapper of the node (a CompileProblemWrapper for a problem).
    /// </summary>
    public sealed class CompileTreeViewItem : TreeItem
    {
        public CompileTreeViewItem(CompileTreeViewItem parent, String name, int errorCount, int warningCount, CompileTreeViewItemType type, Object wrapper)
            : base(name, GetIcon(errorCount, warningCount), parent, wrapper)
        {
            ErrorCount = errorCount;
            WarningCount = warningCount;
            ItemType = type;
            Children = new List<CompileTreeViewItem>();
        }

        /// <summary>
        /// All children known of the node, shown or not; the tree shows those the filters let
        /// through.
        /// </summary>
        public List<CompileTreeViewItem> Children { get; private set; }

        public int ErrorCount { get; private set; }

        public int WarningCount { get; private set; }

        public CompileTreeViewItemType ItemType { get; private set; }

        /// <summary>
        /// Errors give the failed icon, warnings alone the warning icon, neither the succeeded
        /// icon.
        /// </summary>
        public static Uri GetIcon(int errorCount, int warningCount)
        {
            if (errorCount > 0)
            {
                return BuildImageCollection.GetImageUri(BuildImageCollection.BUILD_FAILED);
            }
            if (warningCount > 0)
            {
                return BuildImageCollection.GetImageUri(BuildImageCollection.BUILD_WARNING);
            }
            return BuildImageCollection.GetImageUri(BuildImageCollection.BUILD_SUCCEEDED);
        }
    }
}
