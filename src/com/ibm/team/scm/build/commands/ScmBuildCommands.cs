/*
 * Declares the routed WPF commands for source control actions on builds. The actions are comparing
 * builds, comparing a build with a workspace or stream, the latest in a stream or a snapshot,
 * creating a stream or workspace from a build, showing a build's changes, requesting a build, and
 * opening a repository workspace or build snapshot. Each command pairs a fixed command name with
 * display text from BuildUIResourceUtil and names ScmBuildCommands as its owner type. Bindings and
 * handlers elsewhere attach to these static instances, so the shared objects themselves identify
 * each command.
 */
namespace com.ibm.team.scm.build.commands {
    using System.Windows;
    using System.Windows.Input;

    using com.ibm.team.build.client.wrappers;
    using com.ibm.team.build.ui;
    using com.ibm.team.scm.common.wrappers;
    using com.ibm.team.scm.rich.rest.dto;
    using com.ibm.team.scm.build;
    using com.ibm.team.scm.build.handlers;
    using com.ibm.team.scm.build.ui;
    using com.ibm.team.scm.ui;
    using com.ibm.team.scm.ui.commands;

    /// <summary>
    /// Holds only the command instances, with no handling logic; what a command does depends on the
    /// handler bound to it.
    /// </summary>
    public class ScmBuildCommands {
        public static RoutedUICommand CompareBuilds = new RoutedUICommand(
            "CompareBuilds", BuildUIResourceUtil.CompareBuilds, typeof(ScmBuildCommands));
        public static RoutedUICommand CompareWithWorkspaceOrStream = new RoutedUICommand(
            "CompareWithWorkspaceOrStream", BuildUIResourceUtil.CompareWithWorkspaceOrStream, typeof(ScmBuildCommands));
        public static RoutedUICommand CompareWithLatestInStream = new RoutedUICommand(
            "CompareWithLatestInStream", BuildUIResourceUtil.CompareWithLatestInStream, typeof(ScmBuildCommands));
        public static RoutedUICommand CompareWithSnapshot = new RoutedUICommand(
            "CompareWithSnapshot", BuildUIResourceUtil.CompareWithSnapshot, typeof(ScmBuildCommands));
        /// <summary>
        /// The command's Name is "CreateNewStreamFromBuild", not the field name, so code that
        /// matches commands by Name must use this string.
        /// </summary>
        public static RoutedUICommand CreateNewStream = new RoutedUICommand(
            "CreateNewStreamFromBuild", BuildUIResourceUtil.NewStreamFromBuild, typeof(ScmBuildCommands));
        /// <summary>
        /// The Name string "CreateNewWorksapceFromBuild" keeps the field's spelling, so a lookup by
        /// Name must match it exactly.
        /// </summary>
        public static RoutedUICommand NewWorksapceFromBuild = new RoutedUICommand(
            "CreateNewWorksapceFromBuild", BuildUIResourceUtil.NewWorksapceFromBuild, typeof(ScmBuildCommands));
        public static RoutedUICommand ShowChangesForBuild = new RoutedUICommand(
            "ShowChangesForBuild", BuildUIResourceUtil.ShowChangesForBuild, typeof(ScmBuildCommands));
        public static RoutedUICommand RequestBuild = new RoutedUICommand(
            "RequestBuild", BuildUIResourceUtil.RequestBuild, typeof(ScmBuildCommands));
        /// <summary>
        /// The Name here is "OpenRepositoryWorkspace", which differs from the field name
        /// OpenRepoWorkspace.
        /// </summary>
        public static RoutedUICommand OpenRepoWorkspace = new RoutedUICommand(
            "OpenRepositoryWorkspace", BuildUIResourceUtil.OpenRepoWorkspace, typeof(ScmBuildCommands));
        public static RoutedUICommand OpenBuildSnapshot = new RoutedUICommand(
            "OpenBuildSnapshot", BuildUIResourceUtil.OpenBuildSnapshot, typeof(ScmBuildCommands));
    }
}
