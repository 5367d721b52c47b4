using System;

namespace com.ibm.team.foundation.ui.search
{
    /// <summary>
    /// Carries the new label text of the search page
    /// </summary>
    public class SearchViewLabelContentArgs : EventArgs
    {
        /// <summary>
        /// Immutable: the text is fixed when the argument is created.
        /// </summary>
        private readonly string message;

        public SearchViewLabelContentArgs(string message)
        {
            this.message = message;
        }

        public string Message
        {
            get
            {
                return message;
            }
        }
    }
}
