/*
 * Declares data-contract classes that carry source-control queries, history, change details,
 * porting, paging and permission data as serialized messages. A second namespace block holds
 * workspace operation descriptors and a combined accept report. Each class is a plain bag of
 * auto-properties tagged with DataMember, so a data-contract serializer writes them under the
 * given wire names, in the given Order, within the contract namespace set on the class. No class
 * has logic: constructors only chain to the base constructor, nothing is validated, and every
 * property keeps its type default until a caller or the serializer sets it. The classes reference
 * one another to build nested messages such as query trees, paged results and per-component
 * reports.
 */
namespace com.ibm.team.scm.dto2
{
    using com.ibm.team.repository.dtos;
    using System.Runtime.Serialization;
    using System;

    /// <summary>
    /// Node of a query tree. Operation names what the node does and Child holds its operands, each
    /// either a nested node or an argument (see SubQueryOrArgument), so trees nest to any depth
    /// through these two classes.
    /// </summary>
    [DataContract(Namespace="com.ibm.team.scm.dto2")]
    public class GenericQueryNode : Value
    {
        [DataMember(Name="operation", Order=1)]
        public string Operation { get; set; }
        
        /// <summary>
        /// Nothing here checks that the number of children fits the operation, and the array may be
        /// null, empty or any length.
        /// </summary>
        [DataMember(Name="child", Order=2)]
        public SubQueryOrArgument[] Child { get; set; }
        
        /// <summary>
        /// Sets nothing itself, so Operation and Child start null.
        /// </summary>
        public GenericQueryNode() : base()
        {
        }
    }

    /// <summary>
    /// Describes one change set in a history graph by its id, state id, two hash strings, a rank
    /// and an id; HistoryGraphNodesDTO wraps an array of these.
    /// </summary>
    [DataContract(Namespace="com.ibm.team.scm.dto2")]
    public class HistoryGraphNodeDTO : Value
    {
        [DataMember(Name="changeSetId", Order=1)]
        public string ChangeSetId { get; set; }
        
        [DataMember(Name="changeSetStateId", Order=2)]
        public string ChangeSetStateId { get; set; }
        
        [DataMember(Name="hashIdentifier", Order=3)]
        public string HashIdentifier { get; set; }
        
        [DataMember(Name="ancestorHash", Order=4)]
        public string AncestorHash { get; set; }
        
        /// <summary>
        /// Rank is a 64-bit value that defaults to 0 when not set, so a missing rank cannot be told
        /// apart from a real rank of 0.
        /// </summary>
        [DataMember(Name="rank", Order=5)]
        public long Rank { get; set; }
        
        /// <summary>
        /// Id is a separate member from ChangeSetId and is serialized last, at Order 6.
        /// </summary>
        [DataMember(Name="id", Order=6)]
        public string Id { get; set; }
        
        public HistoryGraphNodeDTO() : base()
        {
        }
    }

    [DataContract(Namespace="com.ibm.team.scm.dto2")]
    public class HistoryGraphNodesDTO : Value
    {
        /// <summary>
        /// Nodes is the only member; it stays null unless set, so readers must handle null as well
        /// as an empty array.
        /// </summary>
        [DataMember(Name="nodes", Order=1)]
        public HistoryGraphNodeDTO[] Nodes { get; set; }
        
        public HistoryGraphNodesDTO() : base()
        {
        }
    }

    /// <summary>
    /// Names a history reference and pairs it with component states and a date.
    /// </summary>
    [DataContract(Namespace="com.ibm.team.scm.dto2")]
    public class HistoryReferenceDescriptionDTO : Value
    {
        [DataMember(Name="name", Order=1)]
        public string Name { get; set; }
        
        [DataMember(Name="componentStates", Order=2)]
        public ComponentState[] ComponentStates { get; set; }
        
        /// <summary>
        /// Reference is typed as object, so its runtime type decides how it serializes; with
        /// DataContractSerializer that type must be known to the serializer, for example through
        /// known types, or serialization fails.
        /// </summary>
        [DataMember(Name="reference", Order=3)]
        public object Reference { get; set; }
        
        /// <summary>
        /// Date is a bare long with no unit stated in this code; it defaults to 0.
        /// </summary>
        [DataMember(Name="date", Order=4)]
        public long Date { get; set; }
        
        public HistoryReferenceDescriptionDTO() : base()
        {
        }
    }

    /// <summary>
    /// Describes one incoming link by a display label and two URI strings, kept as plain strings
    /// that are not parsed or checked here.
    /// </summary>
    [DataContract(Namespace="com.ibm.team.scm.dto2")]
    public class IncomingLinkDTO : Value
    {
        [DataMember(Name="displayLabel", Order=1)]
        public string DisplayLabel { get; set; }
        
        [DataMember(Name="iconURI", Order=2)]
        public string IconURI { get; set; }
        
        [DataMember(Name="sourceURI", Order=3)]
        public string SourceURI { get; set; }
        
        public IncomingLinkDTO() : base()
        {
        }
    }

    [DataContract(Namespace="com.ibm.team.scm.dto2")]
    public class LineDelimiterHandling : Value
    {
        /// <summary>
        /// Flags is a plain int with no named values declared here; it defaults to 0.
        /// </summary>
        [DataMember(Name="flags", Order=1)]
        public int Flags { get; set; }
        
        public LineDelimiterHandling() : base()
        {
        }
    }

    /// <summary>
    /// Criteria for finding where change sets appear: the change sets to look for, the workspaces,
    /// snapshots and baselines to search, and two switches. LocateChangeSetResult has matching
    /// found-in arrays.
    /// </summary>
    [DataContract(Namespace="com.ibm.team.scm.dto2")]
    public class LocateChangeSetCriteria : Value
    {
        [DataMember(Name="changeSetsToLocate", Order=1)]
        public IChangeSetHandle[] ChangeSetsToLocate { get; set; }
        
        [DataMember(Name="workspacesToSearch", Order=2)]
        public IWorkspaceHandle[] WorkspacesToSearch { get; set; }
        
        [DataMember(Name="snapshotsToSearch", Order=3)]
        public IBaselineSetHandle[] SnapshotsToSearch { get; set; }
        
        [DataMember(Name="baselinesToSearch", Order=4)]
        public Baseline[] BaselinesToSearch { get; set; }
        
        /// <summary>
        /// Both bools default to false when the caller does not set them.
        /// </summary>
        [DataMember(Name="searchAllStreams", Order=5)]
        public bool SearchAllStreams { get; set; }
        
        [DataMember(Name="includeCopies", Order=6)]
        public bool IncludeCopies { get; set; }
        
        public LocateChangeSetCriteria() : base()
        {
        }
    }

    /// <summary>
    /// Result for one located change set; its found-in arrays line up by kind with the search
    /// arrays in LocateChangeSetCriteria, and CopyData stays null unless filled.
    /// </summary>
    [DataContract(Namespace="com.ibm.team.scm.dto2")]
    public class LocateChangeSetResult : Value
    {
        [DataMember(Name="changeSet", Order=1)]
        public IChangeSetHandle ChangeSet { get; set; }
        
        [DataMember(Name="foundInWorkspaces", Order=2)]
        public IWorkspaceHandle[] FoundInWorkspaces { get; set; }
        
        [DataMember(Name="foundInSnapshots", Order=3)]
        public IBaselineSetHandle[] FoundInSnapshots { get; set; }
        
        [DataMember(Name="foundInBaselines", Order=4)]
        public Baseline[] FoundInBaselines { get; set; }
        
        [DataMember(Name="copyData", Order=5)]
        public ChangeSetCopyData CopyData { get; set; }
        
        public LocateChangeSetResult() : base()
        {
        }
    }

    /// <summary>
    /// Port-aware form of the result, holding full ChangeSet, Workspace and BaselineSet objects
    /// instead of handles, plus port data and equivalent change sets.
    /// </summary>
    [DataContract(Namespace="com.ibm.team.scm.dto2")]
    public class LocateChangeSetsPortAwareSearchResult : Value
    {
        [DataMember(Name="changeSet", Order=1)]
        public ChangeSet ChangeSet { get; set; }
        
        [DataMember(Name="portData", Order=2)]
        public PortData PortData { get; set; }
        
        [DataMember(Name="foundInWorkspaces", Order=3)]
        public Workspace[] FoundInWorkspaces { get; set; }
        
        [DataMember(Name="foundInSnapshots", Order=4)]
        public BaselineSet[] FoundInSnapshots { get; set; }
        
        [DataMember(Name="equivalentChangeSets", Order=5)]
        public EquivalentChangeSetResult[] EquivalentChangeSets { get; set; }
        
        public LocateChangeSetsPortAwareSearchResult() : base()
        {
        }
    }

    /// <summary>
    /// Change detail for a move or rename, recording parent id, name and parent path both before
    /// and after. Members inherited from ChangeDetail serialize before these, so Order 1 here does
    /// not clash with the base class.
    /// </summary>
    [DataContract(Namespace="com.ibm.team.scm.dto2")]
    public class MoveChangeDetail : ChangeDetail
    {
        [DataMember(Name="beforeParentId", Order=1)]
        public string BeforeParentId { get; set; }
        
        [DataMember(Name="afterParentId", Order=2)]
        public string AfterParentId { get; set; }
        
        [DataMember(Name="beforeName", Order=3)]
        public string BeforeName { get; set; }
        
        [DataMember(Name="afterName", Order=4)]
        public string AfterName { get; set; }
        
        /// <summary>
        /// global:: makes the lookup start at the root namespace, so NameItemPair comes from
        /// com.ibm.team.scm.dto even though this code sits inside com.ibm.team.scm.dto2.
        /// </summary>
        [DataMember(Name="beforeParentPath", Order=5)]
        public global::com.ibm.team.scm.dto.NameItemPair[] BeforeParentPath { get; set; }
        
        [DataMember(Name="afterParentPath", Order=6)]
        public global::com.ibm.team.scm.dto.NameItemPair[] AfterParentPath { get; set; }
        
        public MoveChangeDetail() : base()
        {
        }
    }

    /// <summary>
    /// Input for setting up a new workspace: flags, a proposed name, a read context and a stream.
    /// </summary>
    [DataContract(Namespace="com.ibm.team.scm.dto2")]
    public class NewWorkspaceConfigurationData : Value
    {
        [DataMember(Name="flags", Order=1)]
        public int Flags { get; set; }
        
        [DataMember(Name="proposedName", Order=2)]
        public string ProposedName { get; set; }
        
        [DataMember(Name="readContext", Order=3)]
        public com.ibm.team.repository.Auditable ReadContext { get; set; }
        
        [DataMember(Name="stream", Order=4)]
        public Workspace Stream { get; set; }
        
        public NewWorkspaceConfigurationData() : base()
        {
        }
    }

    /// <summary>
    /// One link from a file to a related artifact: URL, display name, icon, relationship URI and a
    /// direction flag.
    /// </summary>
    [DataContract(Namespace="com.ibm.team.scm.dto2")]
    public class OslcFileLinkDTO : Value
    {
        [DataMember(Name="relatedArtifactUrl", Order=1)]
        public string RelatedArtifactUrl { get; set; }
        
        [DataMember(Name="relationshipDisplayName", Order=2)]
        public string RelationshipDisplayName { get; set; }
        
        [DataMember(Name="relationshipIcon", Order=3)]
        public string RelationshipIcon { get; set; }
        
        [DataMember(Name="oslcRelationshipUri", Order=4)]
        public string OslcRelationshipUri { get; set; }
        
        /// <summary>
        /// IsOutgoingLink defaults to false, so a link built without setting it reads as not
        /// outgoing.
        /// </summary>
        [DataMember(Name="isOutgoingLink", Order=5)]
        public bool IsOutgoingLink { get; set; }
        
        public OslcFileLinkDTO() : base()
        {
        }
    }

    /// <summary>
    /// Page metadata: size limit, start index, total size, a sync time, and the workspace and
    /// component the page belongs to.
    /// </summary>
    [DataContract(Namespace="com.ibm.team.scm.dto2")]
    public class PageDescriptor : Value
    {
        /// <summary>
        /// MaxPageSize is an int while StartIndex and TotalSize are long, so offsets and totals can
        /// exceed int range even though a page size cannot; for example, StartIndex 3000000000 fits
        /// here but would overflow an int.
        /// </summary>
        [DataMember(Name="maxPageSize", Order=1)]
        public int MaxPageSize { get; set; }
        
        [DataMember(Name="startIndex", Order=2)]
        public long StartIndex { get; set; }
        
        [DataMember(Name="totalSize", Order=3)]
        public long TotalSize { get; set; }
        
        [DataMember(Name="syncTime", Order=4)]
        public long SyncTime { get; set; }
        
        [DataMember(Name="workspace", Order=5)]
        public Workspace Workspace { get; set; }
        
        [DataMember(Name="component", Order=6)]
        public Component Component { get; set; }
        
        public PageDescriptor() : base()
        {
        }
    }

    /// <summary>
    /// Request side of paging: how many to fetch, which page and an offset, all int and all 0 by
    /// default.
    /// </summary>
    [DataContract(Namespace="com.ibm.team.scm.dto2")]
    public class PagedFetchDescriptor : Value
    {
        /// <summary>
        /// Nothing here relates PageToFetch to PageOffset or checks either against MaxToFetch; zero
        /// and negative values pass through unchanged.
        /// </summary>
        [DataMember(Name="maxToFetch", Order=1)]
        public int MaxToFetch { get; set; }
        
        [DataMember(Name="pageToFetch", Order=2)]
        public int PageToFetch { get; set; }
        
        [DataMember(Name="pageOffset", Order=3)]
        public int PageOffset { get; set; }
        
        public PagedFetchDescriptor() : base()
        {
        }
    }

    /// <summary>
    /// Change-set source backed by a patch; ChangeSetSource members serialize first, then Input.
    /// </summary>
    [DataContract(Namespace="com.ibm.team.scm.dto2")]
    public class PatchChangeSetSource : ChangeSetSource
    {
        [DataMember(Name="input", Order=1)]
        public CurrentPatchInput Input { get; set; }
        
        public PatchChangeSetSource() : base()
        {
        }
    }

    /// <summary>
    /// A pending port, described only by its source.
    /// </summary>
    [DataContract(Namespace="com.ibm.team.scm.dto2")]
    public class PendingPort : Value
    {
        [DataMember(Name="source", Order=1)]
        public PortSource Source { get; set; }
        
        public PendingPort() : base()
        {
        }
    }

    /// <summary>
    /// One page of pending ports together with the PageDescriptor that places it in the full
    /// result.
    /// </summary>
    [DataContract(Namespace="com.ibm.team.scm.dto2")]
    public class PendingPortFetchedPage : Value
    {
        [DataMember(Name="pageDescriptor", Order=1)]
        public PageDescriptor PageDescriptor { get; set; }
        
        [DataMember(Name="pendingPorts", Order=2)]
        public PendingPort[] PendingPorts { get; set; }
        
        public PendingPortFetchedPage() : base()
        {
        }
    }

    /// <summary>
    /// Supplies a flags value and a read context handle; VersionablePermissionsReport uses it as
    /// its Context.
    /// </summary>
    [DataContract(Namespace="com.ibm.team.scm.dto2")]
    public class PermissionContextProvider : Value
    {
        [DataMember(Name="flags", Order=1)]
        public int Flags { get; set; }
        
        [DataMember(Name="readContext", Order=2)]
        public com.ibm.team.repository.IAuditableHandle ReadContext { get; set; }
        
        public PermissionContextProvider() : base()
        {
        }
    }

    /// <summary>
    /// Per-item port change state: id, resolved flag, flags and detailed changes. PortChangeEntry
    /// pairs one with a string key.
    /// </summary>
    [DataContract(Namespace="com.ibm.team.scm.dto2")]
    public class PortChange : Value
    {
        [DataMember(Name="id", Order=1)]
        public string Id { get; set; }
        
        [DataMember(Name="resolved", Order=2)]
        public bool Resolved { get; set; }
        
        [DataMember(Name="flags", Order=3)]
        public int Flags { get; set; }
        
        [DataMember(Name="detailedChanges", Order=4)]
        public ChangeDetailEntry[] DetailedChanges { get; set; }
        
        public PortChange() : base()
        {
        }
    }

    /// <summary>
    /// Key/value pair; nothing here enforces unique keys when several entries are sent together.
    /// </summary>
    [DataContract(Namespace="com.ibm.team.scm.dto2")]
    public class PortChangeEntry : Value
    {
        [DataMember(Name="key", Order=1)]
        public string Key { get; set; }
        
        /// <summary>
        /// Inside this class the simple name Value now means this property rather than the base
        /// type Value, so code added here that needs the type must qualify it.
        /// </summary>
        [DataMember(Name="value", Order=2)]
        public PortChange Value { get; set; }
        
        public PortChangeEntry() : base()
        {
        }
    }

    /// <summary>
    /// Identifies a port and keeps its current source and its original source as separate
    /// PortSource values.
    /// </summary>
    [DataContract(Namespace="com.ibm.team.scm.dto2")]
    public class PortData : Value
    {
        [DataMember(Name="portId", Order=1)]
        public string PortId { get; set; }
        
        [DataMember(Name="source", Order=2)]
        public PortSource Source { get; set; }
        
        [DataMember(Name="originalSource", Order=3)]
        public PortSource OriginalSource { get; set; }
        
        public PortData() : base()
        {
        }
    }

    /// <summary>
    /// Change detail for one named property, with before and after values as strings; nothing here
    /// requires either side to be set.
    /// </summary>
    [DataContract(Namespace="com.ibm.team.scm.dto2")]
    public class PropertyChangeDetail : ChangeDetail
    {
        [DataMember(Name="propertyName", Order=1)]
        public string PropertyName { get; set; }
        
        [DataMember(Name="beforeValue", Order=2)]
        public string BeforeValue { get; set; }
        
        [DataMember(Name="afterValue", Order=3)]
        public string AfterValue { get; set; }
        
        public PropertyChangeDetail() : base()
        {
        }
    }

    /// <summary>
    /// List of related-artifact links, reusing OslcFileLinkDTO for each.
    /// </summary>
    [DataContract(Namespace="com.ibm.team.scm.dto2")]
    public class RelatedArtifactsDTO : Value
    {
        [DataMember(Name="relatedArtifacts", Order=1)]
        public OslcFileLinkDTO[] RelatedArtifacts { get; set; }
        
        public RelatedArtifactsDTO() : base()
        {
        }
    }

    /// <summary>
    /// Related artifacts for one component, one entry per versionable;
    /// RelatedArtifactsInWorkspaceReport gathers these in an array.
    /// </summary>
    [DataContract(Namespace="com.ibm.team.scm.dto2")]
    public class RelatedArtifactsInConfigurationReport : Value
    {
        [DataMember(Name="component", Order=1)]
        public Component Component { get; set; }
        
        [DataMember(Name="entries", Order=2)]
        public RelatedArtifactsReportEntry[] Entries { get; set; }
        
        public RelatedArtifactsInConfigurationReport() : base()
        {
        }
    }

    [DataContract(Namespace="com.ibm.team.scm.dto2")]
    public class RelatedArtifactsInWorkspaceReport : Value
    {
        [DataMember(Name="componentReports", Order=1)]
        public RelatedArtifactsInConfigurationReport[] ComponentReports { get; set; }
        
        public RelatedArtifactsInWorkspaceReport() : base()
        {
        }
    }

    /// <summary>
    /// Pairs a versionable with the links found for it.
    /// </summary>
    [DataContract(Namespace="com.ibm.team.scm.dto2")]
    public class RelatedArtifactsReportEntry : Value
    {
        [DataMember(Name="versionable", Order=1)]
        public Versionable Versionable { get; set; }
        
        [DataMember(Name="relatedArtifacts", Order=2)]
        public OslcFileLinkDTO[] RelatedArtifacts { get; set; }
        
        public RelatedArtifactsReportEntry() : base()
        {
        }
    }

    /// <summary>
    /// Workspace report with a ResumeToken added. Base members serialize first, so ComponentReports
    /// precedes resumeToken on the wire even though both have Order 1.
    /// </summary>
    [DataContract(Namespace="com.ibm.team.scm.dto2")]
    public class ResumableRelatedArtifactsInWorkspaceReport : RelatedArtifactsInWorkspaceReport
    {
        [DataMember(Name="resumeToken", Order=1)]
        public string ResumeToken { get; set; }
        
        public ResumableRelatedArtifactsInWorkspaceReport() : base()
        {
        }
    }

    /// <summary>
    /// Holds either a nested query node or an argument value. Both members can be set or both left
    /// null; nothing here enforces that only one is used.
    /// </summary>
    [DataContract(Namespace="com.ibm.team.scm.dto2")]
    public class SubQueryOrArgument : Value
    {
        [DataMember(Name="subquery", Order=1)]
        public GenericQueryNode Subquery { get; set; }
        
        [DataMember(Name="argument", Order=2)]
        public GenericAttributeValue Argument { get; set; }
        
        public SubQueryOrArgument() : base()
        {
        }
    }

    /// <summary>
    /// Describes the change to one versionable: flags, resolved state, before and after state ids,
    /// its name and parent path, child change ids, a dependency id and detailed changes.
    /// </summary>
    [DataContract(Namespace="com.ibm.team.scm.dto2")]
    public class VersionableChange : Value
    {
        [DataMember(Name="flags", Order=1)]
        public int Flags { get; set; }
        
        [DataMember(Name="resolved", Order=2)]
        public bool Resolved { get; set; }
        
        [DataMember(Name="versionable", Order=3)]
        public Versionable Versionable { get; set; }
        
        [DataMember(Name="beforeStateId", Order=4)]
        public string BeforeStateId { get; set; }
        
        [DataMember(Name="afterStateId", Order=5)]
        public string AfterStateId { get; set; }
        
        [DataMember(Name="configurationStateId", Order=6)]
        public string ConfigurationStateId { get; set; }
        
        [DataMember(Name="name", Order=7)]
        public string Name { get; set; }
        
        [DataMember(Name="parentPath", Order=8)]
        public global::com.ibm.team.scm.dto.NameItemPair[] ParentPath { get; set; }
        
        /// <summary>
        /// ChildChanges and DependsOnId hold string ids rather than nested objects, so related
        /// changes stay a flat list when serialized and must be matched by id.
        /// </summary>
        [DataMember(Name="childChanges", Order=9)]
        public string[] ChildChanges { get; set; }
        
        [DataMember(Name="dependsOnId", Order=10)]
        public string DependsOnId { get; set; }
        
        [DataMember(Name="detailedChanges", Order=11)]
        public ChangeDetailEntry[] DetailedChanges { get; set; }
        
        public VersionableChange() : base()
        {
        }
    }

    /// <summary>
    /// Key/value pair for a versionable change; as with PortChangeEntry, duplicate keys are not
    /// checked here.
    /// </summary>
    [DataContract(Namespace="com.ibm.team.scm.dto2")]
    public class VersionableChangeEntry : Value
    {
        [DataMember(Name="key", Order=1)]
        public string Key { get; set; }
        
        [DataMember(Name="value", Order=2)]
        public VersionableChange Value { get; set; }
        
        public VersionableChangeEntry() : base()
        {
        }
    }

    /// <summary>
    /// Input naming a versionable and two state ids, before and after.
    /// </summary>
    [DataContract(Namespace="com.ibm.team.scm.dto2")]
    public class VersionableChangeInput : Value
    {
        [DataMember(Name="versionable", Order=1)]
        public Versionable Versionable { get; set; }
        
        [DataMember(Name="beforeStateId", Order=2)]
        public string BeforeStateId { get; set; }
        
        [DataMember(Name="afterStateId", Order=3)]
        public string AfterStateId { get; set; }
        
        public VersionableChangeInput() : base()
        {
        }
    }

    /// <summary>
    /// Holds two version id strings, a short one and a long one.
    /// </summary>
    [DataContract(Namespace="com.ibm.team.scm.dto2")]
    public class VersionableIdentifier : Value
    {
        [DataMember(Name="shortVersionId", Order=1)]
        public string ShortVersionId { get; set; }
        
        [DataMember(Name="longVersionId", Order=2)]
        public string LongVersionId { get; set; }
        
        public VersionableIdentifier() : base()
        {
        }
    }

    /// <summary>
    /// Per component, the versionable handles named in a permission-denied result.
    /// </summary>
    [DataContract(Namespace="com.ibm.team.scm.dto2")]
    public class VersionablePermissionDeniedComponentData : Value
    {
        [DataMember(Name="component", Order=1)]
        public IComponentHandle Component { get; set; }
        
        [DataMember(Name="versionables", Order=2)]
        public IVersionableHandle[] Versionables { get; set; }
        
        public VersionablePermissionDeniedComponentData() : base()
        {
        }
    }

    /// <summary>
    /// Data for a permission-denied case: a subtree flag, per-component denied items, Aml, a
    /// context handle and a repository id.
    /// </summary>
    [DataContract(Namespace="com.ibm.team.scm.dto2")]
    public class VersionablePermissionDeniedExceptionData : Value
    {
        [DataMember(Name="subtreeRoots", Order=1)]
        public bool SubtreeRoots { get; set; }
        
        [DataMember(Name="componentData", Order=2)]
        public VersionablePermissionDeniedComponentData[] ComponentData { get; set; }
        
        /// <summary>
        /// Aml is a plain string that this code neither parses nor checks.
        /// </summary>
        [DataMember(Name="aml", Order=3)]
        public string Aml { get; set; }
        
        [DataMember(Name="context", Order=4)]
        public com.ibm.team.repository.IManagedItemHandle Context { get; set; }
        
        [DataMember(Name="repoId", Order=5)]
        public string RepoId { get; set; }
        
        public VersionablePermissionDeniedExceptionData() : base()
        {
        }
    }

    /// <summary>
    /// Pairs a permission context with an array of item id strings.
    /// </summary>
    [DataContract(Namespace="com.ibm.team.scm.dto2")]
    public class VersionablePermissionsReport : Value
    {
        [DataMember(Name="context", Order=1)]
        public PermissionContextProvider Context { get; set; }
        
        [DataMember(Name="itemsIds", Order=2)]
        public string[] ItemsIds { get; set; }
        
        public VersionablePermissionsReport() : base()
        {
        }
    }

    /// <summary>
    /// Reports one content hash with a claimer count and data for one claimer.
    /// </summary>
    [DataContract(Namespace="com.ibm.team.scm.dto2")]
    public class VersionedContentClaimedInMultipleItemsData : Value
    {
        [DataMember(Name="contentHash", Order=1)]
        public string ContentHash { get; set; }
        
        /// <summary>
        /// TotalClaimers is a count while ClaimerData holds a single claimer, so with a count of 3
        /// only one of the three is described here.
        /// </summary>
        [DataMember(Name="totalClaimers", Order=2)]
        public int TotalClaimers { get; set; }
        
        [DataMember(Name="claimerData", Order=3)]
        public VersionedContentClaimerData ClaimerData { get; set; }
        
        public VersionedContentClaimedInMultipleItemsData() : base()
        {
        }
    }

    /// <summary>
    /// Identifies one claimer by path text, component name, item handle and state id.
    /// </summary>
    [DataContract(Namespace="com.ibm.team.scm.dto2")]
    public class VersionedContentClaimerData : Value
    {
        [DataMember(Name="approximatePath", Order=1)]
        public string ApproximatePath { get; set; }
        
        [DataMember(Name="componentName", Order=2)]
        public string ComponentName { get; set; }
        
        [DataMember(Name="itemHandle", Order=3)]
        public IVersionableHandle ItemHandle { get; set; }
        
        [DataMember(Name="stateId", Order=4)]
        public string StateId { get; set; }
        
        public VersionedContentClaimerData() : base()
        {
        }
    }

    /// <summary>
    /// Ties a component and a workspace to a long State value, which defaults to 0.
    /// </summary>
    [DataContract(Namespace="com.ibm.team.scm.dto2")]
    public class WorkspaceComponentState : Value
    {
        [DataMember(Name="component", Order=1)]
        public Component Component { get; set; }
        
        [DataMember(Name="workspace", Order=2)]
        public Workspace Workspace { get; set; }
        
        [DataMember(Name="state", Order=3)]
        public long State { get; set; }
        
        public WorkspaceComponentState() : base()
        {
        }
    }
}

namespace com.ibm.team.scm.dto
{
    using com.ibm.team.repository.dtos;
    using System.Runtime.Serialization;

    /// <summary>
    /// Base of the operation descriptors below: it carries the target workspace handle, and
    /// subclass members serialize after Workspace. Its contract namespace is com.ibm.team.scm.dto,
    /// not dto2, so these contracts are kept apart from the ones above.
    /// </summary>
    [DataContract(Namespace="com.ibm.team.scm.dto")]
    public class WorkspaceOperationDescriptor : Value
    {
        [DataMember(Name="workspace", Order=1)]
        public IWorkspaceHandle Workspace { get; set; }
        
        public WorkspaceOperationDescriptor() : base()
        {
        }
    }

    /// <summary>
    /// Accepts baselines and change sets together; serializes Workspace first, then Baselines and
    /// ChangeSets.
    /// </summary>
    [DataContract(Namespace="com.ibm.team.scm.dto")]
    public class AcceptCombinedOperationDescriptor : WorkspaceOperationDescriptor
    {
        [DataMember(Name="baselines", Order=1)]
        public IBaselineHandle[] Baselines { get; set; }
        
        [DataMember(Name="changeSets", Order=2)]
        public IChangeSetHandle[] ChangeSets { get; set; }
        
        public AcceptCombinedOperationDescriptor() : base()
        {
        }
    }

    /// <summary>
    /// Bundles an update report, a sync report and per-item n-way conflict reports into one result.
    /// </summary>
    [DataContract(Namespace="com.ibm.team.scm.dto")]
    public class AcceptCombinedUpdateReport : Value
    {
        [DataMember(Name="updateReport", Order=1)]
        public UpdateReport UpdateReport { get; set; }
        
        [DataMember(Name="syncReport", Order=2)]
        public ChangeHistorySyncReport SyncReport { get; set; }
        
        [DataMember(Name="itemNWayConflictReports", Order=3)]
        public ItemNWayConflictReport[] ItemNWayConflictReports { get; set; }
        
        public AcceptCombinedUpdateReport() : base()
        {
        }
    }

    /// <summary>
    /// Adds change sets and a component handle to the workspace; AcceptOperationDescriptor builds
    /// on it.
    /// </summary>
    [DataContract(Namespace="com.ibm.team.scm.dto")]
    public class SiloedWorkspaceOperationDescriptor : WorkspaceOperationDescriptor
    {
        [DataMember(Name="changeSets", Order=1)]
        public IChangeSetHandle[] ChangeSets { get; set; }
        
        [DataMember(Name="components", Order=2)]
        public IComponentHandle Components { get; set; }
        
        public SiloedWorkspaceOperationDescriptor() : base()
        {
        }
    }

    /// <summary>
    /// Adds no members, so it serializes the same fields as SiloedWorkspaceOperationDescriptor, but
    /// under its own contract name, which defaults to the class name.
    /// </summary>
    [DataContract(Namespace="com.ibm.team.scm.dto")]
    public class AcceptOperationDescriptor : SiloedWorkspaceOperationDescriptor
    {
        public AcceptOperationDescriptor() : base()
        {
        }
    }

    /// <summary>
    /// Scope made of a single access group handle, left null until set.
    /// </summary>
    [DataContract(Namespace="com.ibm.team.scm.dto")]
    public class AccessGroupScope : Value
    {
        [DataMember(Name="accessGroup", Order=1)]
        public com.ibm.team.repository.IAuditableHandle AccessGroup { get; set; }
        
        public AccessGroupScope() : base()
        {
        }
    }
}
