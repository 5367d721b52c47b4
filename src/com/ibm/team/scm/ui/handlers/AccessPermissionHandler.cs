/*
 * Runs the change-access-control menu command for selected versionables. A menu item is enabled
 * when its arguments validate. Running it fetches the current read permissions in a background
 * operation, shows a permission selection dialog, then saves the chosen scope in a second
 * background operation. The single-selection path is CmdExecuted, HandleAccessOperationRun,
 * HandleAccessOperationRunCompleted, SaveAccessPermission, SaveAccessOperationRun and
 * SaveAccessOperationRunCompleted; the public multiple-selection methods follow the same fetch,
 * dialog and save shape over a list of arguments grouped by component. The argument objects carry
 * state between stages: IsFolderSelected is set while fetching, and the changeAccess_ fields are
 * filled from the dialog before saving.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common.exception;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.repository.common.util;
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common.rest;
using com.ibm.team.scm.ui.commands;
using com.ibm.team.RTC.NET.diagnostic;
using System.Diagnostics;
using com.ibm.team.repository.common;
using System.Windows.Controls;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.rest.parameters;

namespace com.ibm.team.scm.ui.handlers
{
    public static class AccessPermissionHandler
    {
        /// <summary>
        /// Item type and namespace pairs sent in fetch requests. File and symbolic-link items share
        /// the filesystem namespace, while folders, and any type that matches neither files nor
        /// links, use the scm namespace.
        /// </summary>
        private const String VERSIONABLE_FILE_ITEM_NAMESPACE = "com.ibm.team.filesystem";
        private const String VERSIONABLE_FILE_ITEM_TYPE = "FileItem";
        private const String VERSIONABLE_FILE_TYPE = "File";
        /// <summary>
        /// Lower-case kind name sent in save requests for folders and any unmatched type; file
        /// saves send VERSIONABLE_FILE_TYPE lower-cased instead.
        /// </summary>
        private const String VERSIONABLE_FOLDER_TYPE = "folder";
        /// <summary>
        /// The three symbolic-link spellings are matched ignoring case. Fetch requests always send
        /// VERSIONABLESYMBOLICLINK, and save requests always send VERSIONABLE_SYMBOLIC_LINK.
        /// </summary>
        private const String VERSIONABLE_SYMBOLIC_LINK = "symbolic_link" ;
        private  const String VERSIONABLE_SYM_LINK = "SYM_LINK";

        private const String VERSIONABLESYMBOLICLINK = "SymbolicLink";
        private const String VERSIONABLE_FOLDER_ITEM_NAMESPACE = "com.ibm.team.scm";
        private const String VERSIONABLE_FOLDER_ITEM_TYPE = "Folder";
        /// <summary>
        /// Read-context item type and namespace pairs for save requests, chosen by the scope picked
        /// in the dialog. Team areas reuse PROJECTAREA_SCOPE_ITEM_NAMESPACE, which holds the same
        /// string as ACCESS_GROUP_ITEM_NAMESPACE.
        /// </summary>
        private const String PRIVATE_SCOPE_ITEM_NAMESPACE = "com.ibm.team.repository";
        private const String PRIVATE_SCOPE_ITEM_TYPE = "Contributor";
        private const String PROJECTAREA_SCOPE_ITEM_NAMESPACE = "com.ibm.team.process";
        private const String PROJECTAREA_SCOPE_ITEM_TYPE = "ProjectArea";
        private const String TEAMAREA_SCOPE_ITEM_TYPE = "TeamArea";
        private const String ACCESS_GROUP_ITEM_NAMESPACE = "com.ibm.team.process";
        private const String ACCESS_GROUP_ITEM_TYPE = "AccessGroup";

        //Get the menu item 
        public static ContributedMenuItem GetContributedMenuItem(ReadAccessHandlerArguments arg)
        {
            // The item is built and returned whatever the arguments are. Only the command binding
            // and IsEnabled depend on validation, so an invalid selection still shows a disabled
            // entry.
            ContributedMenuItem item = new ContributedMenuItem();
            item.Header = SCMUIConstants.CHANGE_ACCESS_CONTROL_ACTION;
            item.Icon = null;
            item.CommandParameter = arg;
            item.MenuGroup = MenuGroup.SECOND;
            item.Relevance = 8;


            // The command binding is attached only when validation passes here. CmdCanExecute
            // checks the same arguments again whenever WPF queries the command, so the enabled
            // state follows any later change to them.
            if (ValidateInputArgs(arg))
            {
                item.CommandBindings.Add(new CommandBinding(SCMUILibraryCommands.ChangeAccessControl, CmdExecuted, CmdCanExecute));
                item.Command = SCMUILibraryCommands.ChangeAccessControl;
                item.IsEnabled = true;
            }
            else
            {
                item.IsEnabled = false;
            }

            return item;
        }

        /// <summary>
        /// Title for the fetch progress dialog that CmdExecuted opens.
        /// </summary>
        private static String ActionTitle
        {
            get
            {
                return SCMUIConstants.CHANGE_ACCESS_CONTROL_ACTION;
            }
        }
        private static String ErrorMessage
        {
            get
            {
                return SCMUILibraryResources.AccessPermissions_SetPermissionIncomplete;
            }
        }


    

        //Flow starts here
        // performs the action
        private static void CmdExecuted(object sender, ExecutedRoutedEventArgs args)
        {
            // The sender must be a DependencyObject because it becomes the owner of the progress
            // dialog. If any check fails, the method only writes an error trace, and the command
            // does nothing the user can see.
            if (args == null || sender == null || !(sender is System.Windows.DependencyObject) || args.Parameter == null || !(args.Parameter is ReadAccessHandlerArguments))
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "AccessPermissionHandler.PerformExecute(): Invalid input argument or type");
            }
            else
            {
                // The fetch goes through OperationRunner. HandleAccessOperationRun does the server
                // call with the progress monitor. HandleAccessOperationRunCompleted then receives
                // the same argument, the result, the cancel flag and any error, and drives the
                // dialog and the save from there.
                IProgressViewer viewer = new ProgressMonitorDialog(sender as System.Windows.DependencyObject, ActionTitle);
                OperationRunner<ReadAccessHandlerArguments, ScmVersionablePermissionsResult> opRunner =
                    new OperationRunner<ReadAccessHandlerArguments, ScmVersionablePermissionsResult>(viewer);
                opRunner.Run((arg, monitor) => HandleAccessOperationRun(arg, monitor), args.Parameter
    as ReadAccessHandlerArguments, (arg, res, cancelled, error) => 
            HandleAccessOperationRunCompleted(arg, res, cancelled, error));
            }
        }

        /// <summary>
        /// If the parameter is missing or of the wrong type, the method returns without setting
        /// CanExecute, which leaves it at its default of false and keeps the command disabled.
        /// </summary>
        private static void CmdCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            if (args == null || args.Parameter == null || !(args.Parameter is ReadAccessHandlerArguments))
            {
                return;
            }

            args.CanExecute = ValidateInputArgs(args.Parameter as ReadAccessHandlerArguments);
        }
        #region ========= Validation Methods =========

        /// <summary>
        /// The arguments are valid when they are non-null, have a non-empty repository URL and
        /// component id, and hold at least one versionable. If any versionable's Type is exactly
        /// "Folder", all three parent seed fields must also be present. Example: one file
        /// versionable with empty seed fields passes, while a single "Folder" versionable with an
        /// empty parentSeed_Type fails.
        /// </summary>
        private static bool ValidateInputArgs(ReadAccessHandlerArguments arg)
        {
            if (arg == null)
            {
                RTCTrace.Msg(TraceLevel.Warning, "AccessPermissionHandler.ValidateInputArgs(): Null args");
                return false;
            }

            if (string.IsNullOrEmpty(arg.repositoryURL) ||
                string.IsNullOrEmpty(arg.componentID) ||
                arg.versionables == null || arg.versionables.Count <= 0)
            {
                RTCTrace.Msg(TraceLevel.Warning, "AccessPermissionHandler.ValidateInputArgs(): Null repository URL or component id or versionable");
                return false;
            }

            // This folder check uses ordinal, case-sensitive Equals. A Type of "folder" therefore
            // does not require the seed fields here, while IsArgFolder, which ignores case, would
            // count it as a folder.
            foreach (VersionableInfo versionable in arg.versionables)
            {
                if (VERSIONABLE_FOLDER_ITEM_TYPE.Equals(versionable.Type)
                    && (string.IsNullOrEmpty(arg.parentSeed_ItemID) || string.IsNullOrEmpty(arg.parentSeed_repoUrl) || string.IsNullOrEmpty(arg.parentSeed_Type)))
                {
                    RTCTrace.Msg(TraceLevel.Warning, "AccessPermissionHandler.ValidateInputArgs(): Invalid folder details");
                    return false;
                }
            }

            return true;
        }
        #endregion
        /// <summary>
        /// Groups the arguments by componentID and builds one fetch request per distinct component.
        /// Each request's three parallel arrays hold every versionable from that component's
        /// arguments. Example: A(comp1, two files), B(comp2, one folder) and C(comp1, one symlink)
        /// give a comp1 request with three entries [FileItem, FileItem, SymbolicLink] and a comp2
        /// request with one entry [Folder].
        /// </summary>
        private static List<ParmsGetVersionablePermissions> GetComponentsAndVersionablesFromArgs(List<ReadAccessHandlerArguments> args)
        {
            List<ParmsGetVersionablePermissions> getVersionableAccessRequestArray = new List<ParmsGetVersionablePermissions>();
            Dictionary<string, List<ReadAccessHandlerArguments>> argsPerComponent = new Dictionary<string, List<ReadAccessHandlerArguments>>();
            foreach (ReadAccessHandlerArguments arg in args)
            {
                // Arguments that share a component id are collected into one list, so the server
                // is called once per component rather than once per argument.
                if (argsPerComponent.ContainsKey(arg.componentID))
                {
                    argsPerComponent[arg.componentID].Add(arg);
                }
                else
                {
                    List<ReadAccessHandlerArguments> oList = new List<ReadAccessHandlerArguments>();
                    oList.Add(arg);
                    argsPerComponent.Add(arg.componentID, oList);
                }
                // Sets IsFolderSelected on each argument as a side effect. The multiple-selection
                // completion handler later reads this flag to decide whether to offer the folder
                // option in the dialog.
                arg.IsFolderSelected = IsArgFolder(arg);

            }

            foreach (KeyValuePair<string, List<ReadAccessHandlerArguments>> kvp in argsPerComponent)
            {
                ParmsGetVersionablePermissions requestParam = new ParmsGetVersionablePermissions();
                requestParam.componentId = kvp.Key;
                // Get the versionables details for individual component ids
                int versionableCount = 0;
                foreach (ReadAccessHandlerArguments componentArg in kvp.Value)
                {
                    versionableCount += componentArg.versionables.Count;
                }
                requestParam.versionableItemId = new string[versionableCount];
                requestParam.versionableItemType = new string[versionableCount];
                requestParam.versionableItemTypeNamespace = new string[versionableCount];
                int indexVersionable = 0;
                // indexVersionable keeps counting across all arguments of the component, so the
                // entries of a later argument follow those of the earlier ones in the same arrays.
                for (int indexArg = 0; indexArg < kvp.Value.Count; indexArg++)
                {
                    foreach (VersionableInfo versionalbleInfo in kvp.Value[indexArg].versionables)
                    {
                        requestParam.versionableItemId[indexVersionable] = versionalbleInfo.ItemID;
                        // Types are matched ignoring case. "File" or "FileItem" becomes FileItem
                        // in the filesystem namespace, and any of the three link spellings becomes
                        // SymbolicLink in the same namespace. Every other value, including
                        // unrecognised ones, is sent as a scm Folder.
                        if (versionalbleInfo.Type.Equals(VERSIONABLE_FILE_TYPE, StringComparison.InvariantCultureIgnoreCase) ||
                            versionalbleInfo.Type.Equals(VERSIONABLE_FILE_ITEM_TYPE, StringComparison.InvariantCultureIgnoreCase))
                        {
                            requestParam.versionableItemType[indexVersionable] = VERSIONABLE_FILE_ITEM_TYPE;
                            requestParam.versionableItemTypeNamespace[indexVersionable] = VERSIONABLE_FILE_ITEM_NAMESPACE;
                        }
                        else if (versionalbleInfo.Type.Equals(VERSIONABLE_SYMBOLIC_LINK, StringComparison.InvariantCultureIgnoreCase) ||
                            versionalbleInfo.Type.Equals(VERSIONABLE_SYM_LINK, StringComparison.InvariantCultureIgnoreCase) ||
                                versionalbleInfo.Type.Equals(VERSIONABLESYMBOLICLINK, StringComparison.InvariantCultureIgnoreCase))
                        {
                            requestParam.versionableItemType[indexVersionable] = VERSIONABLESYMBOLICLINK;
                            requestParam.versionableItemTypeNamespace[indexVersionable] = VERSIONABLE_FILE_ITEM_NAMESPACE;
                        }
                        else
                        {
                            requestParam.versionableItemType[indexVersionable] = VERSIONABLE_FOLDER_ITEM_TYPE;
                            requestParam.versionableItemTypeNamespace[indexVersionable] = VERSIONABLE_FOLDER_ITEM_NAMESPACE;

                        }
                        indexVersionable++;
                    }

                }
                getVersionableAccessRequestArray.Add(requestParam);

            }
            return getVersionableAccessRequestArray;

        }


        
        // Performs the operation - Runnable method
        public static List<ScmVersionablePermissionsResult> HandleAccessOperationMultipleSelectionRun(List<ReadAccessHandlerArguments> args, IProgressMonitor monitor)
        {

            // Runs on the operation runner thread with a budget of 10 work units. Each component
            // request gets a 2-unit sub-monitor, so three components use 6 units.
            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.AccessPermissions_FetchingPermissions, 10);

            List<ScmVersionablePermissionsResult> scmVersionablePermissionsResultList = new List<ScmVersionablePermissionsResult>();
            try
            {
                List<ParmsGetVersionablePermissions> listRequestParam = GetComponentsAndVersionablesFromArgs(args);

                string urlOrName = null;
                ITeamRepository repository = null;

                foreach (ParmsGetVersionablePermissions paramGetversionablePermissions in listRequestParam)
                {
                    // The first argument with the request's component id supplies the repository
                    // URL for that component's whole request.
                    ReadAccessHandlerArguments librarypath = args.Find(x => x.componentID == paramGetversionablePermissions.componentId);
                    // If that argument is missing, has an empty component id or has no
                    // versionables, the method returns null, and results already fetched are
                    // dropped. The finally block still closes the monitor, and the completion
                    // handler treats null as a silent end.
                    if (((librarypath != null && !(string.IsNullOrEmpty(librarypath.componentID))) && librarypath.versionables.Count >= 1))
                    {
                       
                        // instantiate the repository proxy
                        urlOrName = librarypath.repositoryURL;
                        // An unknown repository URL throws UnknownRepositoryException, listing the
                        // known repositories, out of this run method.
                        repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(urlOrName);
                        if (repository == null)
                        {
                            throw new UnknownRepositoryException(urlOrName, TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories());
                        }
                        // The cancel check runs before each server call, so cancelling stops the
                        // loop between components rather than in the middle of one.
                        ProgressMonitorUtil.CheckCancel(monitor);
                        // Results are appended in request order. The completion handler relies on
                        // that position to pair each result with a component.
                        scmVersionablePermissionsResultList.Add(ScmClient.DefaultInstance.GetVersionablePermissions(repository, paramGetversionablePermissions, new SubProgressMonitor(monitor, 2)));
                    }
                    else
                    {
                        return null;
                    }
                }
            }
            finally
            {
                // Done runs on every exit path, including the early null return and exceptions.
                monitor.Done();
            }
            return scmVersionablePermissionsResultList;
        }

        /// <summary>
        /// Returns true as soon as any versionable's Type equals "Folder" ignoring case; for
        /// example, [File, folder] gives true. An empty list gives false.
        /// </summary>
        private static bool IsArgFolder(ReadAccessHandlerArguments arg)
        {
            foreach (VersionableInfo versionableInfo in arg.versionables)
            {
                if(versionableInfo.Type.Equals(VERSIONABLE_FOLDER_ITEM_TYPE, StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }

        // when operation is completed
        public static void HandleAccessOperationMultipleSelectionRunCompleted(List<ReadAccessHandlerArguments> args, List<ScmVersionablePermissionsResult> results, bool cancelled, Exception error)
        {

            // visibilityDataList collects one entry per report across all components. repository
            // and isFolderSelected are overwritten on every pass, so the dialog receives the
            // values of the last component processed.
            List<AccessPermissionData> visibilityDataList = new List<AccessPermissionData>();
            ITeamRepository repository=null;

            bool isFolderSelected = false;

            // If the action is cancelled return
            if (cancelled)
            {
                return;
            }
            // Fetch errors go to the shared exception handler with the fetching title and message,
            // and no dialog is shown.
            if (error != null)
            {
                com.ibm.team.foundation.ui.ExceptionHandler.Handle(SCMUILibraryResources.AccessPermissions_FetchingPermissions, SCMUILibraryResources.AccessPermissions_ErrorFetchingPermissions, error);
                return;
            }
            // A null list comes from the run method rejecting an argument; the flow ends with no
            // message.
            if (results == null)
            {
                return;
            }
            // Each result was built per component, in the first-seen grouping order used by
            // GetComponentsAndVersionablesFromArgs, and is paired with that component's args.
            List<string> componentOrder = new List<string>();
            foreach (ReadAccessHandlerArguments componentArg in args)
            {
                if (!componentOrder.Contains(componentArg.componentID))
                {
                    componentOrder.Add(componentArg.componentID);
                }
            }
            // Pairs results[i] with componentOrder[i] by position. isFolderSelected is true when
            // any argument of that component has a folder selected.
            for (int i = 0; i < results.Count; i++)
            {
                ScmVersionablePermissionsResult result = results[i];
                string componentId = componentOrder[i];
                ReadAccessHandlerArguments arg = args.Find(x => x.componentID == componentId);
                isFolderSelected = args.Exists(x => x.componentID == componentId && x.IsFolderSelected);
                // A null result ends the whole flow at once, without showing the dialog for the
                // other components.
                if (result == null)
                {
                    return;
                }
                // instantiate the repository proxy
                string urlOrName = arg.repositoryURL;
                repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(urlOrName);
                if (repository == null)
                {
                    throw new UnknownRepositoryException(urlOrName, TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories());
                }

                // An exception while reading the reports is only traced. The loop then moves on to
                // the next component, so the dialog can still open built from the other
                // components' entries.
                try
                {

                    // Get current permission based on credentials
                    if (result.Reports == null || result.Reports.Length == 0)
                    {
                        AccessPermissionData access = new AccessPermissionData();
                        access.AccessScope = AccessPermissionData.PUBLIC_SCOPE;
                        visibilityDataList.Add(access); 
                        continue;
                    }

                    // Handle if Report indicates Inaccessible
                    for (int j = 0; j < result.Reports.Length; j++)
                    {
                        AccessPermissionData access = new AccessPermissionData();
                        // A null AccessScope marks "no scope matched"; the check after the mapping
                        // below relies on it.
                        access.AccessScope = null;
                        // IsReportOfInaccessible is a string and is compared with "true" exactly,
                        // so any other spelling is treated as accessible.
                        if (result.Reports[j].IsReportOfInaccessible != null && result.Reports[j].IsReportOfInaccessible.Equals("true"))
                        {
                            MessageDialog.DetailedError(null, SCMUILibraryResources.AccessPermissions_FetchingPermissions, SCMUILibraryResources.AccessPermissions_AccessDeniedTitle, SCMUILibraryResources.AccessPermissions_AccessDeniedMessage);
                            return;
                        }
                        // The ReadContext item type is matched against the scope constants
                        // ignoring case. For every scope except public, the owner label and owner
                        // item id are copied as well, so the owner can be displayed and compared
                        // across entries.
                        if (result.Reports[j].ReadContext != null && result.Reports[j].ReadContext.ItemType != null)
                        {
                            if (result.Reports[j].ReadContext.ItemType.Equals(AccessPermissionData.PUBLIC_SCOPE, StringComparison.InvariantCultureIgnoreCase))
                            {
                                access.AccessScope = AccessPermissionData.PUBLIC_SCOPE;

                            }
                            else if (result.Reports[j].ReadContext.ItemType.Equals(AccessPermissionData.PRIVATE_SCOPE, StringComparison.InvariantCultureIgnoreCase))
                            {

                                access.AccessScope = AccessPermissionData.PRIVATE_SCOPE;
                                access.ScopeOwnerlabel = result.Reports[j].ReadContextLabel;
                                access.ScopeOwnerItemId = result.Reports[j].ReadContext.ItemId;

                            }
                            else if (result.Reports[j].ReadContext.ItemType.Equals(AccessPermissionData.PROJECT_AREA_SCOPE, StringComparison.InvariantCultureIgnoreCase))
                            {

                                access.AccessScope = AccessPermissionData.PROJECT_AREA_SCOPE;
                                access.ScopeOwnerlabel = result.Reports[j].ReadContextLabel;
                                access.ScopeOwnerItemId = result.Reports[j].ReadContext.ItemId;

                            }
                            else if (result.Reports[j].ReadContext.ItemType.Equals(AccessPermissionData.TEAM_AREA_SCOPE, StringComparison.InvariantCultureIgnoreCase))
                            {
                                access.AccessScope = AccessPermissionData.TEAM_AREA_SCOPE;
                                access.ScopeOwnerlabel = result.Reports[j].ReadContextLabel;
                                access.ScopeOwnerItemId = result.Reports[j].ReadContext.ItemId;

                            }
                            else if (result.Reports[j].ReadContext.ItemType.Equals(AccessPermissionData.ACCESS_GROUP_SCOPE, StringComparison.InvariantCultureIgnoreCase))
                            {
                                access.AccessScope = AccessPermissionData.ACCESS_GROUP_SCOPE;
                                access.ScopeOwnerItemId = result.Reports[j].ReadContext.ItemId;
                                access.ScopeOwnerlabel = result.Reports[j].ReadContextLabel;
                            }
                        }
                        // The entry is added before the null check, but the return that follows
                        // means a null entry never reaches GetReadAccessPermission.
                        visibilityDataList.Add(access);
                        if (access.AccessScope == null)
                        {
                            MessageDialog.DetailedError(null, SCMUILibraryResources.AccessPermissions_FetchingPermissions, SCMUILibraryResources.AccessPermissions_ErrorFetchingPermissions, SCMUILibraryResources.AccessPermission_FailedAccessPermission);
                            return;
                        }
                    }
                }
                catch (Exception ex)
                {
                    RTCTrace.Msg(TraceLevel.Error, "Error in AccessPermissionHandler:HandleAccessOperationRunCompleted " + ex.Message);
                }
            }
            // Entries from all components are collapsed into one value for the dialog.
            AccessPermissionData accessPermissionData = GetReadAccessPermission(visibilityDataList);
            // Passing args.Count tells the dialog how many arguments the selection holds.
            AccessPermissionSelectionDialog dlg = new AccessPermissionSelectionDialog(null, repository, accessPermissionData, isFolderSelected, args.Count);
            WPFUtil.ShowModalDialog(dlg);
            // DialogResult is a nullable bool, and only an explicit true leads to a save.
            if (dlg.DialogResult != null && dlg.DialogResult == true)
            {
                // save the Access permission settings
                List<ReadAccessHandlerArguments> setAccessArgs = new List<ReadAccessHandlerArguments>();
                // Every argument receives the same scope, owner id and include-children flag from
                // the dialog's permission page, so one choice applies to the whole selection.
                foreach(ReadAccessHandlerArguments arg in args)
                {
                    AccessPermissionData data = dlg._Permission_Page.PermissionData;

                    arg.changeAccess_ScopeVisibility = data.AccessScope;
                    arg.changeAccess_ScopeItemID = data.ScopeOwnerItemId;
                    arg.changeAccess_IncludeChildrenTrue = data.IncludeChildren;
                    setAccessArgs.Add(arg);
                }
                // The save runs in its own background operation with its own progress dialog.
                SaveAccessPermissionMultipleSelection(setAccessArgs);
            }
        }

        /// <summary>
        /// Returns the shared permission when all entries agree on scope and owner item id, and
        /// otherwise a fresh public entry with no owner. Comparing neighbours is enough to test
        /// that all entries are equal. Example: [Private/u1, Private/u1, Project/p1] differs at
        /// index 2 and gives public, while [Team/t1, Team/t1] returns the last entry itself.
        /// </summary>
        private static AccessPermissionData GetReadAccessPermission(List<AccessPermissionData> visibilityDataList)
        {
            AccessPermissionData accessPermissionData = new AccessPermissionData();
            // A single entry is returned as it is, without a copy.
            if (visibilityDataList.Count <= 1)
            {
                return visibilityDataList[0];
            }
            else
            {
                for (int index = 1; index < visibilityDataList.Count; index ++)
                {
                    if (visibilityDataList[index-1].AccessScope != visibilityDataList[index].AccessScope || visibilityDataList[index-1].ScopeOwnerItemId != visibilityDataList[index].ScopeOwnerItemId)
                    {
                        // Public is shown as the default here when neighbouring entries differ in
                        // scope or owner.
                        accessPermissionData.AccessScope = AccessPermissionData.PUBLIC_SCOPE;
                        return accessPermissionData;
                    }
                    else
                    {
                        accessPermissionData = visibilityDataList[index];
                    }
                }
            }
            return accessPermissionData;
        }
        // when operation is completed
        public static void HandleAccessOperationRunCompleted(ReadAccessHandlerArguments arg, ScmVersionablePermissionsResult result, bool cancelled, Exception error)
        {

            // If the action is cancelled return
            if (cancelled)
            {
                return;
            }
            if (error != null)
            {
                com.ibm.team.foundation.ui.ExceptionHandler.Handle(SCMUILibraryResources.AccessPermissions_FetchingPermissions, SCMUILibraryResources.AccessPermissions_ErrorFetchingPermissions, error);
                return;
            }
            // A null result comes from HandleAccessOperationRun rejecting the argument; the flow
            // ends silently.
            if (result == null)
            {
                return;
            }
            // instantiate the repository proxy
            string urlOrName = arg.repositoryURL;
            ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(urlOrName);
            // The repository lookup sits outside the try block, so UnknownRepositoryException is
            // not caught or traced by this handler.
            if (repository == null)
            {
                throw new UnknownRepositoryException(urlOrName, TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories());
            }

            // Any exception raised while mapping, showing the dialog or starting the save is only
            // written to the trace.
            try
            {
                AccessPermissionData data = new AccessPermissionData();
                data.AccessScope = null;

                // Get current permission based on credentials
                if (result.Reports == null || result.Reports.Length == 0)
                {
                    data.AccessScope = AccessPermissionData.PUBLIC_SCOPE;
                }
                else
                {
                    // Handle if Report indicates Inaccessible
                    if (result.Reports[0].IsReportOfInaccessible != null && result.Reports[0].IsReportOfInaccessible.Equals("true"))
                    {
                        MessageDialog.DetailedError(null, SCMUILibraryResources.AccessPermissions_FetchingPermissions, SCMUILibraryResources.AccessPermissions_AccessDeniedTitle, SCMUILibraryResources.AccessPermissions_AccessDeniedMessage);
                        return;
                    }
                    if (result.Reports[0].ReadContext != null && result.Reports[0].ReadContext.ItemType != null)
                    {
                        if (result.Reports[0].ReadContext.ItemType.Equals(AccessPermissionData.PUBLIC_SCOPE, StringComparison.InvariantCultureIgnoreCase))
                        {
                            data.AccessScope = AccessPermissionData.PUBLIC_SCOPE;

                        }
                        else if (result.Reports[0].ReadContext.ItemType.Equals(AccessPermissionData.PRIVATE_SCOPE, StringComparison.InvariantCultureIgnoreCase))
                        {

                            data.AccessScope = AccessPermissionData.PRIVATE_SCOPE;
                            data.ScopeOwnerlabel = result.Reports[0].ReadContextLabel;
                            data.ScopeOwnerItemId = result.Reports[0].ReadContext.ItemId;

                        }
                        else if (result.Reports[0].ReadContext.ItemType.Equals(AccessPermissionData.PROJECT_AREA_SCOPE, StringComparison.InvariantCultureIgnoreCase))
                        {

                            data.AccessScope = AccessPermissionData.PROJECT_AREA_SCOPE;
                            data.ScopeOwnerlabel = result.Reports[0].ReadContextLabel;
                            data.ScopeOwnerItemId = result.Reports[0].ReadContext.ItemId;

                        }
                        else if (result.Reports[0].ReadContext.ItemType.Equals(AccessPermissionData.TEAM_AREA_SCOPE, StringComparison.InvariantCultureIgnoreCase))
                        {

                            data.AccessScope = AccessPermissionData.TEAM_AREA_SCOPE;
                            data.ScopeOwnerlabel = result.Reports[0].ReadContextLabel;
                            data.ScopeOwnerItemId = result.Reports[0].ReadContext.ItemId;

                        }
                        else if (result.Reports[0].ReadContext.ItemType.Equals(AccessPermissionData.ACCESS_GROUP_SCOPE, StringComparison.InvariantCultureIgnoreCase))
                        {
                            data.AccessScope = AccessPermissionData.ACCESS_GROUP_SCOPE;
                            data.ScopeOwnerItemId = result.Reports[0].ReadContext.ItemId;
                            data.ScopeOwnerlabel = result.Reports[0].ReadContextLabel;
                        }

                    }
                }
                // A null scope here means ReadContext or its item type was missing, or matched
                // none of the scope constants. The user sees the failed-permission error, and no
                // dialog opens.
                if (data.AccessScope == null)
                {
                    MessageDialog.DetailedError(null, SCMUILibraryResources.AccessPermissions_FetchingPermissions, SCMUILibraryResources.AccessPermissions_ErrorFetchingPermissions, SCMUILibraryResources.AccessPermission_FailedAccessPermission);
                    return;
                }
                // arg.IsFolderSelected was set during HandleAccessOperationRun whenever a
                // versionable fell into the folder branch.
                AccessPermissionSelectionDialog dlg = new AccessPermissionSelectionDialog(null, repository, data, arg.IsFolderSelected);
                WPFUtil.ShowModalDialog(dlg);
                if (dlg.DialogResult != null && dlg.DialogResult == true)
                {
                    // save the Access permission settings
                    AccessPermissionData accessPermissionData = dlg._Permission_Page.PermissionData;

                    arg.changeAccess_ScopeVisibility = accessPermissionData.AccessScope;
                    arg.changeAccess_ScopeItemID = accessPermissionData.ScopeOwnerItemId;
                    arg.changeAccess_IncludeChildrenTrue = accessPermissionData.IncludeChildren;
                    SaveAccessPermission(arg);
                }

            }
            catch (Exception ex)
            {
                RTCTrace.Msg(TraceLevel.Error, "Error in AccessPermissionHandler:HandleAccessOperationRunCompleted " + ex.Message);
            }

        }

        // Performs the operation - Runnable method
        public static ScmVersionablePermissionsResult HandleAccessOperationRun(ReadAccessHandlerArguments arg, IProgressMonitor monitor)
        {

            if (arg == null || string.IsNullOrEmpty(arg.componentID)
             || arg.versionables.Count < 1)
            {
                return null;
            }
            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.AccessPermissions_FetchingPermissions, 10);
            try
            {

                // instantiate the repository proxy
                string urlOrName = arg.repositoryURL;
                ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(urlOrName);
                if (repository == null)
                {
                    throw new UnknownRepositoryException(urlOrName, TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories());
                }

                // Fill the request param
                ParmsGetVersionablePermissions paramGetversionablePermissions = new ParmsGetVersionablePermissions();
                paramGetversionablePermissions.componentId = arg.componentID;
                
                // This is always true after the guard above, so the arrays always exist before the
                // loop fills them.
                if (arg.versionables.Count > 0)
                {
                    paramGetversionablePermissions.versionableItemId = new string[arg.versionables.Count];
                    paramGetversionablePermissions.versionableItemType = new string[arg.versionables.Count];
                    paramGetversionablePermissions.versionableItemTypeNamespace = new string[arg.versionables.Count];
                }
                for (int index = 0; index < arg.versionables.Count; index++)
                {
                    paramGetversionablePermissions.versionableItemId[index] = arg.versionables[index].ItemID;
                    // Types map the same way as in GetComponentsAndVersionablesFromArgs: File or
                    // FileItem, then the three link spellings, then everything else as a folder.
                    if (arg.versionables[index].Type.Equals(VERSIONABLE_FILE_TYPE, StringComparison.InvariantCultureIgnoreCase) ||
                        arg.versionables[index].Type.Equals(VERSIONABLE_FILE_ITEM_TYPE, StringComparison.InvariantCultureIgnoreCase))
                    {
                        paramGetversionablePermissions.versionableItemType[index] = VERSIONABLE_FILE_ITEM_TYPE;
                        paramGetversionablePermissions.versionableItemTypeNamespace[index] = VERSIONABLE_FILE_ITEM_NAMESPACE;
                    }
                    else if (arg.versionables[index].Type.Equals(VERSIONABLE_SYMBOLIC_LINK, StringComparison.InvariantCultureIgnoreCase) ||
                        arg.versionables[index].Type.Equals(VERSIONABLE_SYM_LINK, StringComparison.InvariantCultureIgnoreCase) ||
                            arg.versionables[index].Type.Equals(VERSIONABLESYMBOLICLINK, StringComparison.InvariantCultureIgnoreCase))
                    {
                        paramGetversionablePermissions.versionableItemType[index] = VERSIONABLESYMBOLICLINK;
                        paramGetversionablePermissions.versionableItemTypeNamespace[index] = VERSIONABLE_FILE_ITEM_NAMESPACE;
                    }
                    else
                    {
                        paramGetversionablePermissions.versionableItemType[index] = VERSIONABLE_FOLDER_ITEM_TYPE;
                        paramGetversionablePermissions.versionableItemTypeNamespace[index] = VERSIONABLE_FOLDER_ITEM_NAMESPACE;
                        // Any type that is neither a file nor a link counts as a folder here. An
                        // unrecognised Type therefore also turns on the folder option in the
                        // dialog.
                        arg.IsFolderSelected = true;
                    }                   
                }
                // The cancel check runs after the request is built and before the single server
                // call.
                ProgressMonitorUtil.CheckCancel(monitor);
                return ScmClient.DefaultInstance.GetVersionablePermissions(repository,paramGetversionablePermissions, new SubProgressMonitor(monitor, 10));

            }

            finally
            {
                monitor.Done();
            }

        }

      
        #region Save Access Permission operation


        /// <summary>
        /// Starts the single save in a new operation runner with an ownerless progress dialog.
        /// SaveAccessOperationRun sends the request, and SaveAccessOperationRunCompleted reports
        /// the outcome.
        /// </summary>
        private static void SaveAccessPermission(ReadAccessHandlerArguments readAccessHandlerArguments)
        {
            IProgressViewer viewer = new ProgressMonitorDialog(null, SCMUILibraryResources.AccessPermissions_SettingPermissions);
            OperationRunner<ReadAccessHandlerArguments, bool> opRunner =
                new OperationRunner<ReadAccessHandlerArguments, bool>(viewer);
            opRunner.Run((accessargs, monitor) => SaveAccessOperationRun(accessargs, monitor), readAccessHandlerArguments, (arg, res, cancelled, error) =>
                SaveAccessOperationRunCompleted(arg, res, cancelled, error));
        }

        /// <summary>
        /// Same as SaveAccessPermission, but the whole argument list is saved in one background
        /// operation with one completion callback.
        /// </summary>
        private static void SaveAccessPermissionMultipleSelection(List<ReadAccessHandlerArguments> readAccessHandlerArguments)
        {
            IProgressViewer viewer = new ProgressMonitorDialog(null, SCMUILibraryResources.AccessPermissions_SettingPermissions);
            OperationRunner<List<ReadAccessHandlerArguments>, bool> opRunner =
                new OperationRunner<List<ReadAccessHandlerArguments>, bool>(viewer);
            opRunner.Run((accessargs, monitor) => SaveAccessOperationRunMultipleSelection(accessargs, monitor), readAccessHandlerArguments, (arg, res, cancelled, error) =>
                SaveAccessOperationRunCompletedMultipleSelection(arg, res, cancelled, error));
        }

        /// <summary>
        /// Sends one set-permissions request per argument, in list order. The first argument that
        /// fails a check returns false, and requests already sent for earlier arguments stay
        /// applied.
        /// </summary>
        private static bool SaveAccessOperationRunMultipleSelection(List<ReadAccessHandlerArguments> args, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.AccessPermissions_SettingPermissions, 10);
            try
            {
                // Integer division splits the 10 units among the arguments; for example, 3
                // arguments get 3 units each, and 1 unit stays unused.
                int progressIncrement = 10/args.Count;
               // Fill the request param
                foreach (ReadAccessHandlerArguments arg in args)
                {
                    // These checks run inside the try block, so the monitor is closed even on
                    // these early false returns.
                    if (arg == null || string.IsNullOrEmpty(arg.componentID)
                     || arg.versionables.Count < 1)
                    {
                        return false;
                    }
                    if (string.IsNullOrEmpty(arg.changeAccess_ScopeVisibility))
                    {
                        return false;
                    }
                    // instantiate the repository proxy
                    string urlOrName = arg.repositoryURL;
                    ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(urlOrName);
                    if (repository == null)
                    {
                        throw new UnknownRepositoryException(urlOrName, TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories());
                    }
                    ParmsSetVersionablePermissionsRequest request = new ParmsSetVersionablePermissionsRequest();
                    request.componentItemId = arg.componentID;
                    request.repositoryUrl = urlOrName;
                    // A handle is created for every scope and is then replaced by null for public,
                    // so a public save sends no read context. A scope matching none of the
                    // branches sends an empty handle.
                    request.readContext = new ParmsItemHandle();
                    // Scopes are compared with string ==, which is exact and case-sensitive,
                    // unlike the case-insensitive matching used when reading reports.
                    if (arg.changeAccess_ScopeVisibility == AccessPermissionData.PUBLIC_SCOPE)
                    {
                        request.readContext = null;
                    }
                    else if (arg.changeAccess_ScopeVisibility == AccessPermissionData.PRIVATE_SCOPE)
                    {
                        request.readContext.itemId = arg.changeAccess_ScopeItemID;
                        request.readContext.itemTypeName = PRIVATE_SCOPE_ITEM_TYPE;
                        request.readContext.itemTypeNamespace = PRIVATE_SCOPE_ITEM_NAMESPACE;
                    }
                    else if (arg.changeAccess_ScopeVisibility == AccessPermissionData.PROJECT_AREA_SCOPE)
                    {
                        request.readContext.itemId = arg.changeAccess_ScopeItemID;
                        request.readContext.itemTypeName = PROJECTAREA_SCOPE_ITEM_TYPE;
                        request.readContext.itemTypeNamespace = PROJECTAREA_SCOPE_ITEM_NAMESPACE;
                    }
                    else if (arg.changeAccess_ScopeVisibility == AccessPermissionData.TEAM_AREA_SCOPE)
                    {
                        request.readContext.itemId = arg.changeAccess_ScopeItemID;
                        request.readContext.itemTypeName = TEAMAREA_SCOPE_ITEM_TYPE;
                        request.readContext.itemTypeNamespace = PROJECTAREA_SCOPE_ITEM_NAMESPACE;
                    }
                    else if (arg.changeAccess_ScopeVisibility == AccessPermissionData.ACCESS_GROUP_SCOPE)
                    {
                        request.readContext.itemId = arg.changeAccess_ScopeItemID;
                        request.readContext.itemTypeName = ACCESS_GROUP_ITEM_TYPE;
                        request.readContext.itemTypeNamespace = ACCESS_GROUP_ITEM_NAMESPACE;
                    }
                    // Always true after the guard above, so the versionables array is always
                    // allocated.
                    if (arg.versionables.Count > 0)
                    {
                        request.versionables = new ParmsVersionable[arg.versionables.Count];
                    }

                    for (int index = 0; index < arg.versionables.Count; index++)
                    {
                        ParmsVersionable parmsVersionable = new ParmsVersionable();
                        parmsVersionable.itemId = arg.versionables[index].ItemID;
                        // Save requests use lower-case kind names: "file",
                        // VERSIONABLE_SYMBOLIC_LINK for any link spelling, and "folder" for
                        // everything else.
                        if (arg.versionables[index].Type.Equals(VERSIONABLE_FILE_TYPE, StringComparison.InvariantCultureIgnoreCase) ||
                            arg.versionables[index].Type.Equals(VERSIONABLE_FILE_ITEM_TYPE, StringComparison.InvariantCultureIgnoreCase))
                        {
                            parmsVersionable.versionableItemType = VERSIONABLE_FILE_TYPE.ToLower();
                        }
                        else if (arg.versionables[index].Type.Equals(VERSIONABLE_SYMBOLIC_LINK, StringComparison.InvariantCultureIgnoreCase) ||
                            arg.versionables[index].Type.Equals(VERSIONABLE_SYM_LINK, StringComparison.InvariantCultureIgnoreCase) ||
                                arg.versionables[index].Type.Equals(VERSIONABLESYMBOLICLINK, StringComparison.InvariantCultureIgnoreCase))
                        {
                            parmsVersionable.versionableItemType = VERSIONABLE_SYMBOLIC_LINK;
                        }
                        else
                        {
                            parmsVersionable.versionableItemType = VERSIONABLE_FOLDER_TYPE;
                        }

                        request.versionables[index] = parmsVersionable;
                    }

                    // Including children needs all three parent seed fields. If any is empty, the
                    // method returns false for this argument and every argument after it.
                    if (arg.changeAccess_IncludeChildrenTrue)
                    {
                        if (string.IsNullOrEmpty(arg.parentSeed_ItemID) || string.IsNullOrEmpty(arg.parentSeed_Type) || string.IsNullOrEmpty(arg.parentSeed_repoUrl))
                        {
                            return false;
                        }

                        request.seed = new ParmsComponentSeed();
                        request.seed.itemId = arg.parentSeed_ItemID;
                        request.seed.itemTypeId = arg.parentSeed_Type;
                        request.seed.repositoryUrl = arg.parentSeed_repoUrl;
                    }
                    ProgressMonitorUtil.CheckCancel(monitor);
                    // Each request reports on its own sub-monitor of progressIncrement units.
                    FilesystemClient.DefaultInstance.SetVersionablePermissions(request, new SubProgressMonitor(monitor, progressIncrement));

                }

            }
            finally
            {
                monitor.Done();
            }
            return true;
        }


        /// <summary>
        /// Here the argument checks run before BeginWork, so the early false returns never start
        /// the monitor. The include-children check further down returns from inside the try block,
        /// so Done still runs for it.
        /// </summary>
        private static bool SaveAccessOperationRun(ReadAccessHandlerArguments arg, IProgressMonitor monitor)
        {
            if (arg == null || string.IsNullOrEmpty(arg.componentID)
             || arg.versionables.Count < 1)
            {
                return false;
            }
            if(string.IsNullOrEmpty(arg.changeAccess_ScopeVisibility))
            {
                return false;
            }
            monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.AccessPermissions_SettingPermissions, 10);
            try
            {

                // instantiate the repository proxy
                string urlOrName = arg.repositoryURL;
                ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(urlOrName);
                if (repository == null)
                {
                    throw new UnknownRepositoryException(urlOrName, TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories());
                }

                // Fill the request param
                ParmsSetVersionablePermissionsRequest request = new ParmsSetVersionablePermissionsRequest();
                request.componentItemId = arg.componentID;
                request.repositoryUrl = urlOrName;
                request.readContext = new ParmsItemHandle();
                // Public clears the read context. Private uses the Contributor type in the
                // repository namespace, project and team areas use their own types in the process
                // namespace, and access groups use the AccessGroup type.
                if (arg.changeAccess_ScopeVisibility == AccessPermissionData.PUBLIC_SCOPE)
                {
                    
                    request.readContext = null;
                }
                else if (arg.changeAccess_ScopeVisibility == AccessPermissionData.PRIVATE_SCOPE)
                {
                    request.readContext.itemId = arg.changeAccess_ScopeItemID;
                    request.readContext.itemTypeName = PRIVATE_SCOPE_ITEM_TYPE;
                    request.readContext.itemTypeNamespace = PRIVATE_SCOPE_ITEM_NAMESPACE;
                }
                else if (arg.changeAccess_ScopeVisibility == AccessPermissionData.PROJECT_AREA_SCOPE)
                {
                    request.readContext.itemId = arg.changeAccess_ScopeItemID;
                    request.readContext.itemTypeName = PROJECTAREA_SCOPE_ITEM_TYPE;
                    request.readContext.itemTypeNamespace = PROJECTAREA_SCOPE_ITEM_NAMESPACE;
                }
                else if (arg.changeAccess_ScopeVisibility == AccessPermissionData.TEAM_AREA_SCOPE)
                {
                    request.readContext.itemId = arg.changeAccess_ScopeItemID;
                    request.readContext.itemTypeName = TEAMAREA_SCOPE_ITEM_TYPE;
                    request.readContext.itemTypeNamespace = PROJECTAREA_SCOPE_ITEM_NAMESPACE;
                }
                else if (arg.changeAccess_ScopeVisibility == AccessPermissionData.ACCESS_GROUP_SCOPE)
                {
                    request.readContext.itemId = arg.changeAccess_ScopeItemID;
                    request.readContext.itemTypeName = ACCESS_GROUP_ITEM_TYPE;
                    request.readContext.itemTypeNamespace = ACCESS_GROUP_ITEM_NAMESPACE;
                }
                // Always true after the guard at the top of the method.
                if (arg.versionables.Count > 0)
                {
                    request.versionables = new ParmsVersionable[arg.versionables.Count];
                }
 
                for (int index = 0; index < arg.versionables.Count; index++)
                {
                    ParmsVersionable parmsVersionable = new ParmsVersionable();
                    parmsVersionable.itemId = arg.versionables[index].ItemID;
                    if (arg.versionables[index].Type.Equals(VERSIONABLE_FILE_TYPE, StringComparison.InvariantCultureIgnoreCase) ||
                        arg.versionables[index].Type.Equals(VERSIONABLE_FILE_ITEM_TYPE, StringComparison.InvariantCultureIgnoreCase))
                    {
                        parmsVersionable.versionableItemType = VERSIONABLE_FILE_TYPE.ToLower();
                    }
                    else if (arg.versionables[index].Type.Equals(VERSIONABLE_SYMBOLIC_LINK, StringComparison.InvariantCultureIgnoreCase) ||
                        arg.versionables[index].Type.Equals(VERSIONABLE_SYM_LINK, StringComparison.InvariantCultureIgnoreCase) ||
                            arg.versionables[index].Type.Equals(VERSIONABLESYMBOLICLINK, StringComparison.InvariantCultureIgnoreCase))
                    {
                        parmsVersionable.versionableItemType = VERSIONABLE_SYMBOLIC_LINK;
                    }
                    else
                    {
                        parmsVersionable.versionableItemType = VERSIONABLE_FOLDER_TYPE;
                    }
                   
                    request.versionables[index] = parmsVersionable;
                }

                // With include children set, the parent seed from the arguments goes into the
                // request; if any seed field is empty, the method returns false and nothing is
                // sent.
                if (arg.changeAccess_IncludeChildrenTrue)
                {
                    if (string.IsNullOrEmpty(arg.parentSeed_ItemID) || string.IsNullOrEmpty(arg.parentSeed_Type) || string.IsNullOrEmpty(arg.parentSeed_repoUrl))
                    {
                        return false;
                    }

                    request.seed = new ParmsComponentSeed();
                    request.seed.itemId = arg.parentSeed_ItemID;
                    request.seed.itemTypeId = arg.parentSeed_Type;
                    request.seed.repositoryUrl = arg.parentSeed_repoUrl;
                }

                ProgressMonitorUtil.CheckCancel(monitor);
                // The whole monitor is passed, rather than a sub-monitor, because this is the only
                // request the method sends.
                FilesystemClient.DefaultInstance.SetVersionablePermissions(request, monitor);

            }
            finally
            {
                monitor.Done();
            }
            return true;
        }

        // when operation is completed
        public static void SaveAccessOperationRunCompleted(ReadAccessHandlerArguments arg, bool result, bool cancelled, Exception error)
        {

            // If the action is cancelled return
            if (cancelled)
            {
                return;
            }
            if (error != null)
            {
                com.ibm.team.foundation.ui.ExceptionHandler.Handle(SCMUILibraryResources.AccessPermissions_SettingPermissions, SCMUILibraryResources.AccessPermissions_ErrorSettingPermissions, error);
                return;
            }
            // False comes from the run method's validation returns, such as an empty scope or a
            // missing parent seed with include children set.
            if (!result)
            {
                // all versionables skipped, show message to user
                MessageDialog.Info(SCMUILibraryResources.AccessPermissions_SettingPermissions, SCMUILibraryResources.AccessPermissions_SetPermissionIncomplete);
                return;
            }
            ReadAccessEventsMediator.DefaultInstance.RaiseReadAccessPermissionChangedEvent(null, new EventArgs());
        }



        // when operation is completed
        public static void SaveAccessOperationRunCompletedMultipleSelection(List<ReadAccessHandlerArguments> args, bool result, bool cancelled, Exception error)
        {

            // If the action is cancelled return
            if (cancelled)
            {
                return;
            }
            if (error != null)
            {
                com.ibm.team.foundation.ui.ExceptionHandler.Handle(SCMUILibraryResources.AccessPermissions_SettingPermissions, SCMUILibraryResources.AccessPermissions_ErrorSettingPermissions, error);
                return;
            }
            if (!result)
            {
                // all versionables skipped, show message to user
                MessageDialog.Info(SCMUILibraryResources.AccessPermissions_SettingPermissions, SCMUILibraryResources.AccessPermissions_SetPermissionIncomplete);
                return;
            }
            ReadAccessEventsMediator.DefaultInstance.RaiseReadAccessPermissionChangedEvent(null, new EventArgs());
        }
        #endregion

    }
}
