/*
 * Hands out a new EmbeddedScriptingMediator on each call, built from the given input, browser
 * control and dispatcher, and keeps no state between calls.
 */
namespace com.ibm.team.scm.ui.util
{
	/// <summary>
	/// Provides the embedded (browser) scripting mediator.
	/// </summary>
	public class ScriptingMediatorProvider : IScriptingMediatorProvider
	{
		#region IScriptingMediatorProvider Members

		public EmbeddedScriptingMediator getScriptingMediator(ScriptingMediatorInput input, System.Windows.Forms.WebBrowser webBrowser, System.Windows.Threading.Dispatcher obj)
		{
			return new EmbeddedScriptingMediator(input, webBrowser, obj);
		}

		#endregion
	}
}
