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
        /// Takes a 0-based line and compares it 1-based against BeginLine and EndLine, both ends
        /// inclusive.
        /// </summary>
        public bool CoversLineNumber(double lineNumber)
        {
            return (BeginLine <= (lineNumber + 1)) && (EndLine >= (lineNumber + 1));
        }
    }
}
