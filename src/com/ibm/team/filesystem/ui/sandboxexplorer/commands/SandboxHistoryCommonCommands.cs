/*
 * Holds five routed UI commands shared by the sandbox explorer panes: opening in Windows Explorer,
 * copying a sandbox location, setting the current sandbox, creating a new sandbox and removing
 * one. Each command is built once in a static read-only field and exposed through a getter. Its
 * display text comes from a constant, it has a fixed name, and this class is its owner. Because
 * every pane that binds or raises a command gets the same instance, WPF routing can match handlers
 * to it by reference.
 */
using System.Windows.Input;

using com.ibm.team.filesystem.common;

namespace com.ibm.team.filesystem.ui.sandboxexplorer.commands {
    /// <summary>
    /// Common commands for all panes of the SandboxExplorer
    /// </summary>
    public class SandboxHistoryCommonCommands {

        /// <summary>
        /// All members are static, so an instance carries no state.
        /// </summary>
        public SandboxHistoryCommonCommands() { }

        /// <summary>
        /// Created once when the type is initialized; the second argument is the command name and
        /// the third is the owner type WPF records for it.
        /// </summary>
        private static readonly RoutedUICommand openInWindowsExplorer =
            new RoutedUICommand(SandboxHistoryCommonConstants.OPEN_IN_WINDOWS_EXPLORER_ACTION,
                                "OpenInWinExplorer", typeof(SandboxHistoryCommonCommands));
        /// <summary>
        /// Returns the OpenInWindowsExplorer RoutedUICommand
        /// </summary>
        public static RoutedUICommand OpenInWindowsExplorer {
            get {
                // Returns the shared field rather than a new command, so command bindings
                // registered elsewhere against this property keep matching.
                return openInWindowsExplorer;
            }
        }

        private static readonly RoutedUICommand copySandboxLocation =
            new RoutedUICommand(SandboxHistoryCommonConstants.COPY_SANDBOX_LOCATION_ACTION,
                                "CopySandboxLocation", typeof(SandboxHistoryCommonCommands));
        /// <summary>
        /// Returns the copySandboxLocation RoutedUICommand
        /// </summary>
        public static RoutedUICommand CopySandboxLocation {
            get {
                return copySandboxLocation;
            }
        }

        private static readonly RoutedUICommand setCurrentSandbox =
            new RoutedUICommand(SandboxHistoryCommonConstants.SET_CURRENT_SANDBOX_ACTION,
                                "SetCurrentSandbox", typeof(SandboxHistoryCommonCommands));
        /// <summary>
        /// Returns the setCurrentSandbox RoutedUICommand
        /// </summary>
        public static RoutedUICommand SetCurrentSandbox {
            get {
                return setCurrentSandbox;
            }
        }

        private static readonly RoutedUICommand newSandbox =
            new RoutedUICommand(SandboxHistoryCommonConstants.NEW_SANDBOX_ACTION,
                                "NewSandbox", typeof(SandboxHistoryCommonCommands));
        /// <summary>
        /// Returns the newSandbox RoutedUICommand
        /// </summary>
        public static RoutedUICommand NewSandbox {
            get {
                return newSandbox;
            }
        }

        private static readonly RoutedUICommand removeSandbox =
            new RoutedUICommand(SandboxHistoryCommonConstants.REMOVE_SANDBOX_ACTION,
                                "RemoveSandbox", typeof(SandboxHistoryCommonCommands));
        /// <summary>
        /// Returns the removeSandbox RoutedUICommand
        /// </summary>
        public static RoutedUICommand RemoveSandbox {
            get {
                return removeSandbox;
            }
        }
    }
}
