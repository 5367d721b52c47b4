using System.Windows;
using System.Windows.Input;

namespace com.ibm.team.foundation.ui.search.Commands
{
    /// <summary>
    /// This class provides static routed UI commands for the search infrastructure.
    /// </summary>
    class SearchCommands
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public SearchCommands()
        {
            
        }

        /// <summary>
        /// Declaration of a routed UI command for repeating a search operation. 
        /// </summary>
        public static RoutedUICommand RerunSearch = new RoutedUICommand("Rerun", "Rerun", typeof(SearchCommands));
    }
}
