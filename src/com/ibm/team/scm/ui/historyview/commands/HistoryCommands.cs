/*
 * Declares the routed UI commands that history-view handlers, menu contributions and bindings
 * share. Each field holds one RoutedUICommand built from a resource label and a command name, with
 * this class as owner type. Because code matches routed commands by instance, a menu item and a
 * handler react to each other only when both refer to the same field here. HistoryGraph creates no
 * command of its own and reuses one from SCMUILibraryCommands.
 */
using System.Windows.Input;

using com.ibm.team.scm.common;
using com.ibm.team.scm.ui;
using com.ibm.team.scm.ui.commands;

namespace com.ibm.team.scm.ui.historyview.commands {
    public class HistoryCommands {
        /// <summary>
        /// The second constructor argument becomes the command's Name, and it does not always match
        /// the field name: this field is "Refresh" and BackInHistory is "ShowPreviousHistories".
        /// Code that looks commands up by name must use the string.
        /// </summary>
        public static RoutedUICommand RefreshView =
           new RoutedUICommand(ScmUIHistoryViewResources.HistoryCommands_refreh_label, "Refresh", typeof(HistoryCommands));

        public static RoutedUICommand ShowHistoryView =
               new RoutedUICommand(ScmUIHistoryViewResources.HistoryCommands_show_history_label, "ShowHistoryView", typeof(HistoryCommands));

        public static RoutedUICommand BackInHistory =
            new RoutedUICommand(ScmUIHistoryViewResources.HistoryCommands_show_previous_histories, "ShowPreviousHistories", typeof(HistoryCommands));

        public static RoutedUICommand InCurrentIncomingFlowTarget =
               new RoutedUICommand(ScmUIHistoryViewResources.HistoryCommands_show_in_current_incoming_flow_target_label, "ShowInCurrentIncomingFlowTarget", typeof(HistoryCommands));

        public static RoutedUICommand InCurrentOutgoingFlowTarget =
               new RoutedUICommand(ScmUIHistoryViewResources.HistoryCommands_show_in_current_outgoing_flow_target_label, "ShowInCurrentOutgoingFlowTarget", typeof(HistoryCommands));

        public static RoutedUICommand InComponent =
               new RoutedUICommand(ScmUIHistoryViewResources.HistoryCommands_show_in_component_label, "ShowComponentHistory", typeof(HistoryCommands));

        public static RoutedUICommand AllInRepository =
                new RoutedUICommand(ScmUIHistoryViewResources.HistoryCommands_show_all_in_repository_label, "ShowAllInRepository", typeof(HistoryCommands));

        /// <summary>
        /// This field holds the same instance as SCMUILibraryCommands.ComponentHistory, so a
        /// CommandBinding made for either field handles both.
        /// </summary>
        public static RoutedUICommand HistoryGraph = SCMUILibraryCommands.ComponentHistory;

        public static RoutedUICommand ShowBaselines =
               new RoutedUICommand(ScmUIHistoryViewResources.HistoryCommands_show_baselines_label, "ShowBaselinesHistory", typeof(HistoryCommands));

        /// <summary>
        /// CompareWithPrevious and CompareWithLocal take their labels from
        /// ScmUILibraryCommonMessages rather than from the history-view resources.
        /// </summary>
        public static RoutedUICommand CompareWithPrevious =
                new RoutedUICommand(ScmUILibraryCommonMessages.CompareWithPrevious, "CompareWithPrevious", typeof(HistoryCommands));

        public static RoutedUICommand CompareWithLocal =
                new RoutedUICommand(ScmUILibraryCommonMessages.CompareWithLocal, "CompareWithLocal", typeof(HistoryCommands));

        public static RoutedUICommand CompareWithOther =
                new RoutedUICommand(ScmUIHistoryViewResources.HistoryCommands_compare_with_others_label, "CompareWithOther", typeof(HistoryCommands));

        /// <summary>
        /// OpenChangeSetInWebMenuContribution uses this command's Text as its menu header and
        /// passes a web URI string as its parameter.
        /// </summary>
        public static RoutedUICommand OpenChangeSet =
                new RoutedUICommand(ScmUIHistoryViewResources.HistoryCommands_open_changeset_label, "OpenChangeSet", typeof(HistoryCommands));

        public static RoutedUICommand OpenChangeSetFile =
                new RoutedUICommand(ScmUIHistoryViewResources.HistoryCommands_open_file_label, "OpenChangeSetFile", typeof(HistoryCommands));

        public static RoutedUICommand LoadFile =
                new RoutedUICommand(ScmUIHistoryViewResources.HistoryCommands_load_file_label, "LoadFile", typeof(HistoryCommands));

        public static RoutedUICommand DeleteContent =
                new RoutedUICommand(ScmUIHistoryViewResources.HistoryCommands_delete_content, "DeleteContent", typeof(HistoryCommands));   
                
        /// <summary>
        /// ShowInHistoryItemHandler binds to this command and uses the same resource text for its
        /// menu header.
        /// </summary>
        public static RoutedUICommand ShowInHistory =
               new RoutedUICommand(ScmUIHistoryViewResources.HistoryCommands_show_in_history_label, "ShowInHistory", typeof(HistoryCommands));     
    }
}
