/*
 * Holds the inputs of the repository file browser: repository, context id (workspace or baseline),
 * component id, source item type, version display flag and optional wrappers, DTO and lock display
 * flag. The constructor also creates a LockedRepositoryItemsCache for the repository and context
 * id it is given. WorkspaceId and BaselineId return the context id only when the mapped context
 * type matches. IsEqual compares only the fields that identify what is browsed.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

using com.ibm.team.repository.client;

using com.ibm.team.repository.common;

using com.ibm.team.filesystem.client;
using com.ibm.team.scm.common;
using com.ibm.team.filesystem.ui;
using com.ibm.team.filesystem.common;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.common.wrappers;
using System.Windows;
using com.ibm.team.scm.client;
using com.ibm.team.scm.rest.dto;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.filesystem.rest.client;
using com.ibm.team.filesystem.rest.client.sync;
namespace com.ibm.team.scm.ui.itemssources.filebrowser
{
    public class ParmsRepositoryFileBrowser
    {
        #region Public properties
        // Required Parameters
        public ITeamRepository repository;

        public RepositoryItemType sourceItemType;

        // Workspace or Baseline uuid
        public string contextId;

        public string componentId;

        public bool includeVersionIdentifiers;

        /// <summary>
        /// Created once, in the constructor, from the repository and context id passed there; the
        /// private setter means changing repository or contextId later does not rebuild it.
        /// </summary>
        public LockedRepositoryItemsCache LockedItemsCache { get; private set; }

        public object describingDTO;

        public IProgressMonitor monitor;

        public ComponentWrapper Component { get; set; }
        public WorkspaceWrapper Workspace { get; set; }
        /// <summary>
        /// Nullable and left null unless a caller sets it, as ShowFileInputFromWorkspace does with
        /// the wrapper's view hint.
        /// </summary>
        public WrapperViewContext? ContextHint;
        public string contextTypeId;
        public bool showLocks;
        #endregion Public

        #region Get-only properties (not bound to GUI)

        /// <summary>
        /// The URI of the repository - this is computed from the teamRepository reference
        /// </summary>
        public string RepositoryUri
        {
            get
            {
                // Without a repository the URI is null, and IsEqual treats two null URIs as equal.
                if (repository == null)
                {
                    return null;
                }
                return repository.ConnectionInfo.RepositoryURI;
            }
        }

        /// <summary>
        /// The workspace UUID if contextType indicates it is a workspace
        /// </summary>
        public string WorkspaceId
        {
            get
            {
                // The comparison uses the value returned by MapContextTypeId, not the raw
                // contextTypeId; any other result gives null.
                if (ScmCommonConstants.MapContextTypeId(contextTypeId) != "Workspace")
                {
                    return null;
                }
                return contextId;
            }
        }
        /// <summary>
        /// The baseline UUID if contextType indicates it is a Baseline
        /// </summary>
        public string BaselineId
        {
            get
            {
                // Same mapping rule as WorkspaceId; at most one of the two returns the context id.
                if (ScmCommonConstants.MapContextTypeId(contextTypeId) != "Baseline")
                {
                    return null;
                }
                return contextId;
            }
        }
        #endregion Get-only

        #region Object Methods

        /// <summary>
        /// Shorthand with version identifiers off and the context type fixed to "Workspace"; the
        /// workspace id becomes contextId.
        /// </summary>
        public ParmsRepositoryFileBrowser(ITeamRepository repository, String workspaceId, String componentId,
            RepositoryItemType sourceItemType, IProgressMonitor monitor)
            : this(repository, workspaceId, componentId, sourceItemType, false, monitor, "Workspace")
        {

        }
        /// <summary>
        /// Constructor requires the context (workspace or baseline) uuid
        /// </summary>
        public ParmsRepositoryFileBrowser(ITeamRepository repository, String contextId, String componentId,
                RepositoryItemType sourceItemType, bool includeVersionIdentifiers, IProgressMonitor monitor, String contextTypeId)
        {
            this.repository = repository;
            this.contextTypeId = contextTypeId;
            this.contextId = contextId;
            this.componentId = componentId;
            this.sourceItemType = sourceItemType;
            this.includeVersionIdentifiers = includeVersionIdentifiers;
            // Uses the constructor arguments directly, so the cache is tied to this repository and
            // context.
            LockedItemsCache = new LockedRepositoryItemsCache(repository, contextId);
            this.monitor = monitor;
        }

        /// <summary>
        /// Returns true when repository URI, context id, component id and source item type all
        /// match; context type, version flag, showLocks, wrappers and DTO are ignored. For example,
        /// two inputs for the same workspace and component that differ only in showLocks compare
        /// equal.
        /// </summary>
        public bool IsEqual(ParmsRepositoryFileBrowser parms)
        {
            if (parms == null)
            {
                return false;
            }
            return AreEqual(this.RepositoryUri, parms.RepositoryUri)
                   && AreEqual(this.contextId, parms.contextId)
                   && AreEqual(this.componentId, parms.componentId)
                   && this.sourceItemType == parms.sourceItemType;
        }

        /// <summary>
        /// Null-aware string comparison: two nulls give true, while null against "a" or "a" against
        /// null gives false.
        /// </summary>
        private static bool AreEqual(string str1, string str2)
        {
            if (str1 == null && str2 == null)
            {
                return true;
            }
            // str1 is not null here; string.Equals(string) is ordinal and case-sensitive, and a
            // null str2 gives false.
            return str1 != null && str1.Equals(str2);
        }
        #endregion Methods
    }








}
