using System.Windows.Forms;
using System.Windows.Threading;

namespace com.ibm.team.scm.ui
{
    /// <summary>
    /// Provides scripting mediators for embedded web browsers.
    /// </summary>
    public interface IScriptingMediatorProvider
    {
        /// <summary>
        /// Called with the browser control and a dispatcher belonging to its thread.
        /// </summary>
        EmbeddedScriptingMediator getScriptingMediator(ScriptingMediatorInput input, WebBrowser webBrowser, Dispatcher obj);
    }
}
