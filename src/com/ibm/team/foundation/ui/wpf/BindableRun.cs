using System.Windows.Documents;

namespace com.ibm.team.foundation.ui.wpf
{
    /// <summary>
    /// A Run whose Text is set through a binding, for text inside a TextBlock that comes from the
    /// data. Run.Text is a dependency property, so the binding needs nothing more.
    /// </summary>
    public class BindableRun : Run
    {
    }
}
