/*
 * Carries one caption string from ChangeSummaryView's CaptionSet event to its handlers, which use
 * it as a window title.
 */
using System;

namespace com.ibm.team.filesystem.changesummary.view
{
    public class CaptionArgs : EventArgs
    {
        private String input;
        public CaptionArgs(String input)
        {
            this.input = input;
        }

        public String Input
        {
            get
            {
                return this.input;
            }
        }
    }
}
