/*
 * Signature for handlers of the browser's navigation-error event, which receive the sender and the
 * error details.
 */
using System.Windows.Forms;

namespace com.ibm.team.process.ui.web
{
    public delegate void WebBrowserNavigateErrorEventHandler(object sender, WebBrowserNavigateErrorEventArgs e);
}
