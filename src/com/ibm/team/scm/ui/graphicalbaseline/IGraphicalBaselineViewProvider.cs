using System.Windows.Forms;
using System.Windows.Threading;

namespace com.ibm.team.scm.ui.graphicalbaseline
{
    /// <summary>
    /// Provides a simple interface to open the Graphical Baseline View.
    /// </summary>
    public interface IGraphicalBaselineViewProvider
    {
        /// <summary>
        /// Opens the Graphical Baseline View.
        /// </summary>
        /// <param name="input">The <see cref="GraphicalBaselineInput"/> to pass to the view.</param>
        void OpenGraphicalBaselineView(GraphicalBaselineInput input);

        /// <summary>
        /// Checks if the Graphical Baseline View is open for the specified <see cref="GraphicalBaselineInput"/>.
        /// </summary>
        /// <param name="input">The <see cref="GraphicalBaselineInput"/> to check.</param>
        /// <returns>true if the view is open for the input</returns>
        bool IsGraphicalBaselineViewOpen(GraphicalBaselineInput input);

    }
}
