using System.Windows;

namespace com.ibm.team.foundation.ui
{
    /// <summary>
    /// Opens the URLs of some kind of item inside the client instead of a browser.
    /// </summary>
    public interface IOpenUrlListener
    {
        bool CanOpen(string url);

        /// <summary>
        /// Opens the URL; false when it could not be opened.
        /// </summary>
        bool Open(DependencyObject dependencyObject, string url);
    }
}
