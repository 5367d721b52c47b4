using System;
using System.Windows.Media;
using com.ibm.team.foundation.ui.annotation.marker;

namespace com.ibm.team.foundation.ui.annotation
{
    class MarkerHelperObject : IMarkerElement
    {
        public int BeginLine { get; set; }
        public int EndLine { get; set; }
        public Color MarkerColor { get; set; }
        public String ChangeSetId { get; set; }
        public String Tooltip { get; set; }
        public IMarkerClickCallbackHandler CallbackHandler { get; set; }

        public string GetElementId()
        {
            return ChangeSetId;
        }

        /// <summary>
        /// Takes a 0-based line; BeginLine is the marker's first line and EndLine the line after
        /// its last.
        /// </summary>
        public bool CoversLineNumber(double lineNumber)
        {
            return (BeginLine <= lineNumber) && (EndLine >= (lineNumber + 1));
        }
    }
}
