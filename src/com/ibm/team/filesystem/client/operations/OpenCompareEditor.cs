/*
 * Opens compare and merge views for changes, change sets and conflicts by filling a parameter
 * object and posting it through a compare REST client looked up for the sandbox path cfa. Each
 * method that begins work splits 10 progress units, giving 2 to getting the client and 7 or 8 to
 * the post, and calls Done in a finally block. The static Options supply the external tool setup,
 * and the per-thread externalCompare flag set by OpenWith overrides the UseExternalEditor
 * preference for one run. Compare properties go out with most requests, and when the server
 * returns different ones they are saved back into Options.
 */
using System;

using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.service.rest;

using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.preferences;

using com.ibm.team.scm.common;
using com.ibm.team.scm.rest.dto;

using com.ibm.team.filesystem.client.resources;

namespace com.ibm.team.filesystem.client.operations
{
public class OpenCompareEditor
{
    /// <summary>
    /// Shared by every thread and read by each open method. When it is null, the tool getters
    /// return null and compare properties are neither sent nor saved.
    /// </summary>
    public static IExternalCompareOptions Options
    {
        get;
        set;
    }

    /// <summary>
    /// Builds a tool call from the executable in double quotes, a space, then the arguments; for
    /// example, tool.exe with arguments -a x gives "tool.exe" -a x.
    /// </summary>
    private static string commandLine = "\"{0}\" {1}";

    /// <summary>
    /// Set for the length of one run started with CompareEditorArgs: true sends the external tool
    /// whatever the UseExternalEditor preference says, false opens the built-in compare view.
    /// When it is null, the preference decides.
    /// </summary>
    [ThreadStatic]
    private static bool? externalCompare;

    /// <summary>
    /// The input of one compare run from the pending changes view: the artifact to open, and
    /// whether it opens in the external compare tool rather than the built-in compare view.
    /// </summary>
    public class CompareEditorArgs
    {
        public PendingChangesArtifact Artifact
        {
            get;
            set;
        }

        public bool OpenExternalCompare
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Why the external compare tool cannot be opened, with the title and message shown to the
    /// user.
    /// </summary>
    public class ExternalCompareOptionsError
    {
        public string ErrorTitle
        {
            get;
            set;
        }

        public string ErrorMessage
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Two-way run under the caller's tool choice. The overload it wraps returns null on every
    /// path, so this returns null unless it throws.
    /// </summary>
    public static Object ToCompare(CompareEditorArgs args, IProgressMonitor monitor)
    {
        return OpenWith(args.OpenExternalCompare, false, delegate { return ToCompare(args.Artifact, monitor); });
    }

    /// <summary>
    /// A merge needs the three-way tool, so OpenWith is told threeWay is true and also checks the
    /// three-way executable before the conflict compare is posted.
    /// </summary>
    public static Object ToMerge(CompareEditorArgs args, IProgressMonitor monitor)
    {
        return OpenWith(args.OpenExternalCompare, true, delegate { return ToMerge(args.Artifact, monitor); });
    }

    /// <summary>
    /// Same as ToMerge, for conflicts in local changes.
    /// </summary>
    public static Object ToMergeLocal(CompareEditorArgs args, IProgressMonitor monitor)
    {
        return OpenWith(args.OpenExternalCompare, true, delegate { return ToMergeLocal(args.Artifact, monitor); });
    }

    public static void OpenOnChangeSync(string repoUrl, string cfa, ChangeSyncDTO change, bool openExternalCompare, IProgressMonitor monitor)
    {
        // The void overload is wrapped in a delegate that returns null so that it fits the
        // Func<Object> that OpenWith expects.
        OpenWith(openExternalCompare, false, delegate { OpenOnChangeSync(repoUrl, cfa, change, monitor); return null; });
    }

    public static void OpenOnRawChange(string repoUrl, string cfa, string fileItemId, string beforeStateId, string beforePathHint,
		string afterStateId, string afterPathHint, bool openExternalCompare, IProgressMonitor monitor)
    {
        OpenWith(openExternalCompare, false, delegate
        {
            OpenOnRawChange(repoUrl, cfa, fileItemId, beforeStateId, beforePathHint, afterStateId, afterPathHint, monitor);
            return null;
        });
    }

    /// <summary>
    /// Runs open with the compare tool chosen by the caller instead of the preference. Before an
    /// external run, the options must name a tool that supports the compare (and, for a merge,
    /// the three-way compare) with an executable; otherwise an ExternalComparePreferencesException
    /// carries the error, and nothing is opened.
    /// </summary>
    private static Object OpenWith(bool openExternalCompare, bool threeWay, Func<Object> open)
    {
        if (openExternalCompare)
        {
            // PreOpen runs before the support and executable checks below read the options.
            if (Options != null)
                Options.PreOpen();
            // For a two-way run, threeWay is false and only SupportsCompare and TwoWayExecutable
            // matter. A merge with SupportsThreeWayCompare false fails here even when the two-way
            // tool is fully set.
            if (Options == null || !Options.SupportsCompare || String.IsNullOrEmpty(Options.TwoWayExecutable)
                || (threeWay && (!Options.SupportsThreeWayCompare || String.IsNullOrEmpty(Options.ThreeWayExecutable))))
            {
                ExternalCompareOptionsError error = new ExternalCompareOptionsError();
                error.ErrorTitle = FilesystemClientResources.ExternalCompareOptionsError_Title;
                error.ErrorMessage = threeWay ? FilesystemClientResources.ExternalCompareOptionsError_ThreeWayMessage
                    : FilesystemClientResources.ExternalCompareOptionsError_Message;
                throw new ExternalComparePreferencesException(error);
            }
        }
        // The flag is set only after the checks pass, so a thrown options error leaves it
        // unchanged.
        externalCompare = openExternalCompare;
        try
        {
            return open();
        }
        finally
        {
            // Cleared in finally, even when open throws, so that a later call on this thread
            // without CompareEditorArgs falls back to the preference.
            externalCompare = null;
        }
    }

    private static bool UseExternalEditor()
    {
        // Every caller checks first that Options is not null, so the preference is read only when
        // Options is set.
        return externalCompare.HasValue ? externalCompare.Value : Options.UseExternalEditor;
    }


    /// <summary>
    /// Picks the compare by artifact type. Patch and local changes compare a state with a path, and
    /// outgoing or incoming changes may compare with the sandbox. Any other type opens nothing. The
    /// is checks run in this order, so an artifact that matches more than one type takes the first
    /// branch. Returns null in every case.
    /// </summary>
    public static Object ToCompare(PendingChangesArtifact toOpen, IProgressMonitor monitor)
    {
	if (toOpen is PatchChangeArtifact)
	    {
            PatchChangeArtifact pcArtifact = (PatchChangeArtifact)toOpen;
            ChangeSyncDTO pcChangeDTO = pcArtifact.change;
            // The patch's path hint is passed as the local path to compare the after state
            // against.
            string patchitem = pcChangeDTO.PathHint;

            OpenOnChangeAndLocal(pcArtifact.patchArtifact.patch.RepositoryUrl,
                    pcArtifact.cfa, pcChangeDTO.VersionableItemId, pcChangeDTO.AfterStateId,
                    patchitem, monitor);
	    }
	else if (toOpen is LocalChangeArtifact)
	    {
            LocalChangeArtifact toResolve = (LocalChangeArtifact)toOpen ;
            LocalChangeSyncDTO localChangeDTO = toResolve.localChange;
            string proposedItem = localChangeDTO.ResultingPath;
            // Falls back from the resulting path to the current path, then to the original path.
            // If all three are null, null is passed as the local path.
            if (proposedItem == null)
            {
                proposedItem = localChangeDTO.Path;
            }
            if (proposedItem == null)
            {
                proposedItem = localChangeDTO.OriginalPath;
            }
            OpenOnChangeAndLocal(toResolve.componentArtifact.workspaceArtifact.contextWorkspace.RepositoryUrl,
                    toResolve.componentArtifact.workspaceArtifact.cfa, localChangeDTO.TargetVersionableItemId, localChangeDTO.TargetVersionableStateId,
                    proposedItem, monitor);
	    }
	else if (toOpen is ChangeArtifact)
	    {
            ChangeArtifact ca = (ChangeArtifact)toOpen;
            // Compares against the sandbox only for a change set with unknown status that is
            // active, in a loaded component, and not a move. Every other case compares two
            // repository states.
            if (ca.changeSetArtifact.artifactStatus == ArtifactStatus.UNKNOWN &&
                    ca.changeSetArtifact.changeSet.IsActive &&
                    ca.changeSetArtifact.componentArtifact.component.Loaded &&
                    !ca.change.MoveType)
            {
                String lastMergeState = null;
                // The base side is the last merge state when there is one, and otherwise the state
                // before the change.
                if (ca.change.LastMergeState == null)
                {
                    lastMergeState = ca.change.BeforeStateId;
                }
                else
                {
                    lastMergeState = ca.change.LastMergeState;
                }
                // if possible try to use a local path to compare the current contents to the
                // merge base version
                FilesystemClient client = FilesystemClient.DefaultInstance;
                string repositoryUrl = ca.changeSetArtifact.componentArtifact.workspaceArtifact.contextWorkspace.RepositoryUrl;
                // Searches the sandbox for the file by workspace, component and item id.
                string localPath = client.FindShareableInSandbox(ca.cfa, repositoryUrl,
                        ca.changeSetArtifact.componentArtifact.workspaceArtifact.contextWorkspace.WorkspaceItemId,
                        ca.changeSetArtifact.componentArtifact.component.ComponentItemId, ca.change.VersionableItemId,
                        "file", null);
                // When the file is not found (null or empty result), the change's path hint is
                // used as the path instead.
                if (String.IsNullOrEmpty(localPath))
                {
                    localPath = ca.change.PathHint;
                }
                OpenOnChangeAndLocal(repositoryUrl, ca.cfa,
                        ca.change.VersionableItemId, lastMergeState, localPath, monitor);
            }
            else
            {
                // This branch takes cfa from the workspace artifact, while the local branch above
                // uses ca.cfa.
                OpenOnChangeSync(ca.changeSetArtifact.componentArtifact.workspaceArtifact.contextWorkspace.RepositoryUrl, ca.changeSetArtifact.componentArtifact.workspaceArtifact.cfa, ca.change, monitor);
            }
        }
	return null;
    }

    public static void OpenOnChangeSync(string repoUrl, string cfa, ChangeSyncDTO change, IProgressMonitor monitor)
    {
	    // Progress is split into 2 units for the client lookup and 8 for the post.
	    monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.OpenCompareEditor_progress, 10);
	    try {
		ICompareRestClient client = getCompareClient(cfa, new SubProgressMonitor(monitor, 2));
		ParmsShowItemCompare parms = new ParmsShowItemCompare();
		parms.repositoryUrl = repoUrl;
		parms.itemId = change.VersionableItemId;
		parms.versionableItemType = "file";
		// As in ToCompare, the last merge state takes precedence over the before state.
		if (change.LastMergeState == null)
		    parms.beforeStateId = change.BeforeStateId;
		else
		    parms.beforeStateId = change.LastMergeState;
		parms.beforePathHint = change.PathHint;
		parms.afterStateId = change.AfterStateId;
		// The before side is labeled by PathHint and the after side by NewPathHint.
		parms.afterPathHint = change.NewPathHint;
		parms.externalTool = GetTwoWayRemoteExternalTool();
		parms.compareProperties = GetCompareProperties();
		// The server returns compare properties, and SetCompareProperties stores them only when
		// they differ from the current ones.
		string newProperties = client.postShowFileItemCompare(parms, new SubProgressMonitor(monitor, 8));
		SetCompareProperties(newProperties);
	    } finally { monitor.Done(); }
    }

    public static void OpenOnChangeAndLocal(string repoUrl, string cfa, string itemId, string stateId, string localPath, IProgressMonitor monitor)
    {
    	// Defaults the item type to "file", which enables the external tool below.
    	OpenOnChangeAndLocal(repoUrl, cfa, itemId, stateId, localPath, "file", monitor);
    }

    public static void OpenOnChangeAndLocal(string repoUrl, string cfa, string itemId, string stateId, string localPath, string versionableItemType, IProgressMonitor monitor)
    {
	    monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.OpenCompareEditor_progress, 10);
	    try {
		// Compares one repository state of the item with the path in the sandbox given by cfa,
		// which is also sent as sandboxPath.
		ICompareRestClient client = getCompareClient(cfa, new SubProgressMonitor(monitor, 2));
		ParmsShowLocalChangeCompare parms = new ParmsShowLocalChangeCompare();
		parms.repositoryUrl = repoUrl;
		parms.itemId = itemId;
		parms.stateId = stateId;
		parms.sandboxPath = cfa;
		parms.path = localPath;
		parms.versionableItemType = versionableItemType;
		// An external tool is offered only for files. Any other item type sets the
		// externalCompareTool field to null instead.
		if (versionableItemType.Equals("file"))
		    parms.externalTool = GetTwoWayLocalExternalTool();
		else
		    parms.externalCompareTool = null;
		parms.compareProperties = GetCompareProperties();

		string newProperties = client.postShowLocalFileChangeCompare(parms, new SubProgressMonitor(monitor, 7));
		SetCompareProperties(newProperties);
	    } finally { monitor.Done(); }
    }

    /// <summary>
    /// Requests a three-way compare of one versionable in a workspace component. Compare properties
    /// are sent, but any returned ones are not stored.
    /// </summary>
    public static void OpenOnContentChangeCompare(string cfa, string repositoryUrl, string workspaceId, string componentId, string versionableId, string name, IProgressMonitor monitor)
    {
	    monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.OpenCompareEditor_progress, 10);
	    try {
		ICompareRestClient client = getCompareClient(cfa, new SubProgressMonitor(monitor, 2));
		ParmsShowVersionableChangeCompare parms = new ParmsShowVersionableChangeCompare();
		parms.workspace = new ParmsWorkspace();
		parms.workspace.repositoryUrl = repositoryUrl;
		parms.workspace.workspaceItemId = workspaceId;
		parms.componentId = componentId;
		parms.versionableId = versionableId;
		parms.name = name;
		parms.externalTool = GetThreeWayExternalTool();
		parms.compareProperties = GetCompareProperties();
		parms.useThreeWayCompare = true;

		client.postShowVersionableChangeCompare(parms, new SubProgressMonitor(monitor, 7));
	    } finally { monitor.Done(); }
    }

    /// <summary>
    /// Shows one property change detail. No external tool and no compare properties are sent.
    /// </summary>
    public static void OpenChangeDetailCompare(string cfa, string repositoryUrl, string workspaceId, string componentId, string versionableId, string changeDetailId, IProgressMonitor monitor)
    {
	    monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.OpenCompareEditor_progress, 10);
	    try {
		ICompareRestClient client = getCompareClient(cfa, new SubProgressMonitor(monitor, 2));
		ParmsShowVersionableChangeCompare.ParmsShowPropertyChangeDetailCompare parms = new ParmsShowVersionableChangeCompare.ParmsShowPropertyChangeDetailCompare();
		parms.workspace = new ParmsWorkspace();
		parms.workspace.repositoryUrl = repositoryUrl;
		parms.workspace.workspaceItemId = workspaceId;
		parms.componentId = componentId;
		parms.versionableId = versionableId;
		parms.propertyChangeDetailId = changeDetailId;

		client.postShowPropertyChangeDetailCompare(parms, new SubProgressMonitor(monitor, 7));
	    } finally { monitor.Done(); }
    }

    public static void OpenOnChangeSet(string repoUrl, string cfa, ChangeDTO change, IProgressMonitor monitor)
    {
    	// The single Path serves as both the before and after hint.
    	OpenOnRawChange(repoUrl, cfa, change.ItemId, change.BeforeStateId, change.Path,
				change.AfterStateId, change.Path, monitor);
    }

    public static void OpenOnChangeSet(string repoUrl, string cfa, ChangeSyncDTO change, IProgressMonitor monitor)
    {
    	// The single PathHint serves as both the before and after hint.
    	OpenOnRawChange(repoUrl, cfa, change.VersionableItemId, change.BeforeStateId, change.PathHint,
				change.AfterStateId, change.PathHint, monitor);
    }

    public static void OpenOnRawChange(string repoUrl, string cfa, string fileItemId, string beforeStateId, string beforePathHint,
		string afterStateId, string afterPathHint, IProgressMonitor monitor)
    {
        // Passes null label suffixes and continues down the chain to the "file" item type.
        OpenOnRawChange(repoUrl, cfa, fileItemId, beforeStateId, beforePathHint,
				afterStateId, afterPathHint, null, null, monitor);
    }

    public static void OpenOnRawChange(string repoUrl, string cfa, string fileItemId, string beforeStateId, string beforePathHint,
		string afterStateId, string afterPathHint, string beforeLabelSuffix, string afterLabelSuffix, IProgressMonitor monitor)
    {
        // Supplies the "file" item type, so the full overload offers the remote two-way tool.
        OpenOnRawChange(repoUrl, cfa, fileItemId, beforeStateId, beforePathHint,
				afterStateId, afterPathHint, "file", beforeLabelSuffix, afterLabelSuffix, monitor);
    }

    public static void OpenOnRawChange(string repoUrl, string cfa, string fileItemId, string beforeStateId, string beforePathHint,
		string afterStateId, string afterPathHint, string versionableItemType, IProgressMonitor monitor)
    {
        // Passes null label suffixes for a non-default item type.
        OpenOnRawChange(repoUrl, cfa, fileItemId, beforeStateId, beforePathHint,
				afterStateId, afterPathHint, versionableItemType, null, null, monitor);
    }

    /// <summary>
    /// The full overload that every other OpenOnRawChange variant reaches. It posts both states
    /// with their path hints and optional label suffixes.
    /// </summary>
    public static void OpenOnRawChange(string repoUrl, string cfa, string fileItemId, string beforeStateId, string beforePathHint,
		string afterStateId, string afterPathHint, string versionableItemType, string beforeLabelSuffix, string afterLabelSuffix, IProgressMonitor monitor)
    {
	    monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.OpenCompareEditor_progress, 10);
	    try {
		ICompareRestClient client = getCompareClient(cfa, new SubProgressMonitor(monitor, 2));
		ParmsShowItemCompare parms = new ParmsShowItemCompare();
		parms.repositoryUrl = repoUrl;
		parms.itemId = fileItemId;
		parms.versionableItemType = versionableItemType;
		parms.beforeStateId = beforeStateId;
		parms.beforePathHint = beforePathHint;
		parms.afterStateId = afterStateId;
		parms.afterPathHint = afterPathHint;
		parms.beforeLabelSuffix = beforeLabelSuffix;
		parms.afterLabelSuffix = afterLabelSuffix;
		// Items that are not files get no external tool, so only the built-in compare can show
		// them.
		if (versionableItemType.Equals("file"))
		    parms.externalTool = GetTwoWayRemoteExternalTool();
		else
		    parms.externalTool = null;
		parms.compareProperties = GetCompareProperties();
		string newProperties = client.postShowFileItemCompare(parms, new SubProgressMonitor(monitor, 8));
		SetCompareProperties(newProperties);
	    } finally { monitor.Done(); }
    }

    public static string ToMerge(PendingChangesArtifact artifact, IProgressMonitor monitor)
    {
	    monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.OpenCompareEditor_progress, 10);
	    try {
		    // Any artifact that is not a ConflictArtifact returns null without posting, and the
		    // finally block still finishes the monitor.
		    if (!(artifact is ConflictArtifact))
			    return null;
		    ConflictArtifact conflict = (ConflictArtifact)artifact;
		    ICompareRestClient client = getCompareClient(conflict.componentArtifact.workspaceArtifact.cfa, new SubProgressMonitor(monitor, 2));

		    ParmsSyncDescription parms = new ParmsSyncDescription();
		    // The server locates the conflict by this id alone.
		    parms.id = conflict.conflict.Id;
		    parms.externalTool = GetThreeWayExternalTool();
		    client.postShowConflictCompare(parms, new SubProgressMonitor(monitor, 8));
		    return null;
	    } finally { monitor.Done(); }
    }

    public static string ToMergeLocal(PendingChangesArtifact artifact, IProgressMonitor monitor)
    {
	    monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.OpenCompareEditor_progress, 10);
	    try {
		    // Any artifact that is not a LocalConflictArtifact returns null without posting.
		    if (!(artifact is LocalConflictArtifact))
			    return null;
		    LocalConflictArtifact conflict = (LocalConflictArtifact)artifact;
		    ICompareRestClient client = getCompareClient(conflict.componentArtifact.workspaceArtifact.cfa, new SubProgressMonitor(monitor, 2));

		    ParmsSyncDescription parms = new ParmsSyncDescription();
		    parms.id = conflict.conflict.Id;
		    parms.externalTool = GetThreeWayExternalTool();
		    client.postShowConflictCompare(parms, new SubProgressMonitor(monitor, 8));
		    return null;
	    } finally { monitor.Done(); }
    }

    /// <summary>
    /// Posts a conflict compare by id alone. A null id is passed on unchanged.
    /// </summary>
    public static string ToMerge(string cfa, int? conflictId, IProgressMonitor monitor)
    {
	    monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResources.OpenCompareEditor_progress, 10);
	    try {
		    ICompareRestClient client = getCompareClient(cfa, new SubProgressMonitor(monitor, 2));

		    ParmsSyncDescription parms = new ParmsSyncDescription();
		    parms.id = conflictId;
		    parms.externalTool = GetThreeWayExternalTool();
		    client.postShowConflictCompare(parms, new SubProgressMonitor(monitor, 8));
		    return null;
	    } finally { monitor.Done(); }
    }


    /* ================== INTERNALS ============= */

    private static ICompareRestClient getCompareClient(string cfa, IProgressMonitor monitor)
    {
	// Looks up the compare client for the sandbox cfa from the default service manager, and
	// reports progress on the monitor it is given.
	return FSServiceInterfaceManager.DefaultInstance.GetServiceInterface<ICompareRestClient>(cfa, monitor);
    }

    private static string GetCompareProperties()
    {
	if (Options == null)
	    return null;
	return Options.CompareProperties;
    }

    private static void SetCompareProperties(string newCompareProperties)
    {
	// Saves only when the returned text is non-null and differs from the current value. For
	// example, the same string returned twice causes no Save, while a changed string is stored and
	// saved once.
	if (Options != null && newCompareProperties != null && !newCompareProperties.Equals(GetCompareProperties()))
	{
	    Options.CompareProperties = newCompareProperties;
	    Options.Save();
	}
    }

    private static ParmsExternalTool GetCompareExternalTool(string commandLine)
    {
	if (Options != null)
	{
	    // With the external editor off for this run, or compare unsupported, no tool is sent. The
	    // null command lines from the command-line getters end here as a null result too.
	    if (!UseExternalEditor() || !Options.SupportsCompare)
		return null;
	    ParmsExternalTool parms = new ParmsExternalTool();
	    parms.externalTool = commandLine;

	    // Maps the filter choice to a policy string. An unknown index falls back to "always", the
	    // same as ALWAYS.
	    int index = Options.ExternalEditorFilterInstruction;
	    if (index == ExternalCompareToolPreferences.ALWAYS)
		parms.policy = "always";
	    else if (index == ExternalCompareToolPreferences.WHEN_MATCHES_FILTER)
		parms.policy = "inclusive";
	    else if (index == ExternalCompareToolPreferences.WHEN_DOES_NOT_MATCH_FILTER)
		parms.policy = "exclusive";
	    else
		parms.policy = "always";

	    // The file patterns are sent with any policy, including "always".
	    parms.filePatterns = Options.ExternalEditorFilter;

	    return parms;
	}
	return null;
    }

    private static ParmsExternalTool GetTwoWayLocalExternalTool()
    {
	if (Options == null)
	    return null;
	// PreOpen runs before the argument and executable properties are read.
	Options.PreOpen();
	return GetCompareExternalTool(GetTwoWayCommandLine(Options.TwoWayLocalArguments));
    }

    private static ParmsExternalTool GetTwoWayRemoteExternalTool()
    {
	if (Options == null)
	    return null;
	Options.PreOpen();
	// Uses the remote argument set. The local variant above differs only in its arguments, and
	// both share the two-way executable.
	return GetCompareExternalTool(GetTwoWayCommandLine(Options.TwoWayRemoteArguments));
    }

    private static ParmsExternalTool GetThreeWayExternalTool()
    {
	if (Options == null)
	    return null;
	Options.PreOpen();
	return GetCompareExternalTool(GetThreeWayCommandLine());
    }

    private static string GetTwoWayCommandLine(string arguments)
    {
	if (Options != null)
	{
	    // Yields null when the external editor is off. Unlike the three-way case, this method does
	    // not check SupportsCompare, which GetCompareExternalTool checks instead.
	    if (!UseExternalEditor())
		return null;
	    return String.Format(commandLine, Options.TwoWayExecutable, arguments);
	}
	return null;
    }

    private static string GetThreeWayCommandLine()
    {
	if (Options != null)
	{
	    // The three-way line also needs SupportsThreeWayCompare. For example, with that support
	    // off this returns null, and the merge is sent without an external command line.
	    if (!UseExternalEditor() || !Options.SupportsThreeWayCompare)
		return null;
	    return String.Format(commandLine, Options.ThreeWayExecutable, Options.ThreeWayArguments);
	}
	return null;
    }

    /// <summary>
    /// Builds the auto-resolve tool setting, gated by the UseExternalAuto preference rather than by
    /// the per-run externalCompare flag.
    /// </summary>
    public static ParmsExternalTool getExternalAutoResolveParms()
    {
	if (Options != null)
	{
	    Options.PreOpen();
	    // Returns null unless auto-resolve is both enabled and supported.
	    if (!Options.UseExternalAuto || !Options.SupportsAuto)
		return null;
	    ParmsExternalTool parms = new ParmsExternalTool();
	    parms.externalTool = String.Format(commandLine, Options.AutoExecutable, Options.AutoArguments);

	    // Uses the same filter-to-policy mapping as the compare tool, but with the auto filter
	    // instruction and patterns.
	    int index = Options.ExternalAutoFilterInstruction;
	    if (index == ExternalCompareToolPreferences.ALWAYS)
		parms.policy = "always";
	    else if (index == ExternalCompareToolPreferences.WHEN_MATCHES_FILTER)
		parms.policy = "inclusive";
	    else if (index == ExternalCompareToolPreferences.WHEN_DOES_NOT_MATCH_FILTER)
		parms.policy = "exclusive";
	    else
		parms.policy = "always";

	    parms.filePatterns = Options.ExternalAutoFilter;

	    return parms;
	}
	return null;
    }
}
}
