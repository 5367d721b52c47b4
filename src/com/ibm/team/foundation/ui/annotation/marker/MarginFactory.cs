/*
 * Exposes a margin provider to the editor through MEF, for text content in interactive views,
 * placed in the left selection margin container after the line number margin. The editor calls
 * CreateMargin for each view, and it delegates to TextMarker.Create, passing this factory along.
 * The created margin can then reach the imported outlining manager service through the factory.
 * When either host or container margin is null, no margin is created.
 */
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Windows;
using Microsoft.VisualStudio.Text.Formatting;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Text.Outlining;
using Microsoft.VisualStudio.Text;
using com.ibm.team.RTC.NET.diagnostic;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Utilities;
namespace com.ibm.team.foundation.ui.annotation.marker
{
    /// <summary>
    /// Represents a margin which has clickable text markers.
    /// </summary>
    [ContentType("text")]
    [TextViewRole(PredefinedTextViewRoles.Interactive)]
    [MarginContainer("LeftSelection")]
    [Export(typeof(IWpfTextViewMarginProvider))]
    [Name(TextMarker.MarginName)]
    [Microsoft.VisualStudio.Utilities.Order(After = "Wpf Line Number Margin")]
    internal sealed class MarginFactory : OutliningMarginControl, IWpfTextViewMarginProvider
    {
        /// <summary>
        /// Filled by MEF composition after construction, so it is only usable once the editor has
        /// composed this export, not inside the constructor.
        /// </summary>
        [Import]
        internal IOutliningManagerService OutliningManagerService { get; private set; }

        public MarginFactory()
        {
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, string.Format(CultureInfo.CurrentCulture, "***** VS2010: Margin factory constructor invoked"));
        }
         

        public IWpfTextViewMargin CreateMargin(IWpfTextViewHost textViewHost, IWpfTextViewMargin containerMargin)
        {
            RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, string.Format(CultureInfo.CurrentCulture, "***** VS2010: Entered method to create custom margin"));

            // Both arguments must be non-null; TextMarker.Create applies the same check and also
            // returns null otherwise.
            if (textViewHost != null && containerMargin != null)
            {

                RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, string.Format(CultureInfo.CurrentCulture, "***** VS2010: Going to create custom margin"));
                            
                return TextMarker.Create(textViewHost, containerMargin, this);
            }
            else
            {
                return null;
            }
        }
    
}
}
