/*
 * Declares the contracts for annotating an editor view with per-line blame text and for reporting
 * clicks on the resulting markers, where each marker is identified by a string id.
 */
using Microsoft.VisualStudio.TextManager.Interop;
using System;
using System.Collections.Generic;

using com.ibm.team.RTC.NET.diagnostic;
using Microsoft.VisualStudio.Shell.Interop;

namespace com.ibm.team.foundation.ui.annotation
{
    #region Marker interaction

    public interface IAnnotationServiceProvider {

	    int AnnotateFile(IVsTextView textView, IVsWindowFrame windowFrame, IList<string> blames, IMarkerClickCallbackHandler callbackHandler);
    }

    public interface IMarkerClickCallbackHandler {
	    void HandleCallBack(IMarkerElement marker);
    }

    public interface IMarkerElement
    {
        String GetElementId();
    }
    #endregion
}
