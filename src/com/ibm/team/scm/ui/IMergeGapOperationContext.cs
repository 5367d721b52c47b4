using System.Windows;
using com.ibm.team.scm.common.wrappers;

namespace com.ibm.team.scm.ui
{
    /// <summary>
    /// Context for operations that handle merge gaps.
    /// </summary>
    public interface IMergeGapOperationContext
    {
        /// <summary>
        /// Opens the port editor for the given component.
        /// </summary>
        void OpenPortEditor(DependencyObject parent, ComponentWrapper component);
    }
}
