/*
 * Declares an editor view option, exported through MEF, for the marker margin width, keyed by
 * MarkerElement.MarkMarginWidthId and defaulting to 8.
 */
using System;
using System.ComponentModel.Composition;
using Microsoft.VisualStudio.Text.Editor;

using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.foundation.ui.annotation.marker
{
    [Export(typeof(EditorOptionDefinition))]
    public sealed class MarkMarginWidth : ViewOptionDefinition<Double>
    {
        public override double Default
        {
            get { return 8; }
        }

        public override bool IsValid(ref double proposedValue)
        {
            // Clamps instead of rejecting, so 25 becomes 20 and 1 becomes 3.
            proposedValue = Math.Min(Math.Max(proposedValue, 3D), 20D);
            return true;
        }

        public override EditorOptionKey<double> Key
        {
            get { return MarkerElement.MarkMarginWidthId; }
        }
    }
}
