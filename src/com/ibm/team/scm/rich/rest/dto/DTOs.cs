/*
 * Declares serializable data carriers for source-control REST payloads: contributors, item and
 * workspace histories, paths, folder entries, versionables, permissions and process areas. A
 * second namespace adds an access-group handle type. Each class is a property bag with a
 * DataContract namespace, and its DataMember attributes fix each member's wire name and position;
 * there is no logic. The types nest: list and report classes wrap arrays of entry classes, and
 * many entries embed ScmHandle, ScmContributor or ScmVersionableIdentifier objects. Three classes
 * extend another class of this file, so their own members are serialized after those of their
 * base.
 */
namespace com.ibm.team.scm.rich.rest.dto {
    
    
    /// <summary>
    /// Carries one item's candidate path strings with a flag and a chosen index. Nothing in the
    /// class ties BestPathIndex to PossiblePaths, so code that uses it as a position in that array
    /// must check the range itself. That includes the case where PossiblePaths comes back null
    /// because the member was absent.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace="com.ibm.team.scm.rich.rest.dto")]
    public class ScmConsolidatedParentPathInfo : com.ibm.team.repository.dtos.Value {
        
        /// <summary>
        /// Order sets the serialized sequence within this class. Renaming the C# property leaves
        /// the wire format unchanged, but editing Name or Order changes it for every peer that
        /// reads this contract.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Name="itemId", Order=1)]
        public string ItemId {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="possiblePaths", Order=2)]
        public string[] PossiblePaths {
            get;
            set;
        }
        
        /// <summary>
        /// PathInContext is a non-nullable bool, so a missing member deserializes as false and
        /// cannot be told apart from an explicit false.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Name="pathInContext", Order=3)]
        public bool PathInContext {
            get;
            set;
        }
        
        /// <summary>
        /// BestPathIndex defaults to 0 when absent, and 0 is also a valid first position, so an
        /// absent value and a real first choice look the same to a reader.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Name="bestPathIndex", Order=4)]
        public int BestPathIndex {
            get;
            set;
        }
    }
    
    /// <summary>
    /// Describes one state by id, two integer indexes and an embedded ScmVersionableIdentifier,
    /// whose three string members nest under the versionableIdentifier element on the wire.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace="com.ibm.team.scm.rich.rest.dto")]
    public class ScmConsolidatedStateInfo : com.ibm.team.repository.dtos.Value {
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="stateId", Order=1)]
        public string StateId {
            get;
            set;
        }
        
        /// <summary>
        /// NameIndex and ParentIndex are plain ints rather than object references, so they only
        /// mean something against a collection the receiver pairs them with; this class holds no
        /// such collection and checks no bounds.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Name="nameIndex", Order=2)]
        public int NameIndex {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="parentIndex", Order=3)]
        public int ParentIndex {
            get;
            set;
        }
        
        /// <summary>
        /// This member uses the wire name versionableIdentifier, while ScmHistoryEntry2,
        /// ScmIntermediateChangeNode2 and ScmVersionable carry the same type as versionIdentifier,
        /// so the element name differs between these contracts.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Name="versionableIdentifier", Order=4)]
        public ScmVersionableIdentifier VersionableIdentifier {
            get;
            set;
        }
    }
    
    /// <summary>
    /// Identifies a user by item id, user id, display name and email, all strings. The same type is
    /// embedded in ScmContributorList, ScmSnapshot, ScmVersionable, ScmWorkspaceHistoryEntry and
    /// ScmWorkspaceOperationDescription, so a change to its members reaches all of them.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace="com.ibm.team.scm.rich.rest.dto")]
    public class ScmContributor : com.ibm.team.repository.dtos.Value {
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="itemId", Order=1)]
        public string ItemId {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="userId", Order=2)]
        public string UserId {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="name", Order=3)]
        public string Name {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="emailAddress", Order=4)]
        public string EmailAddress {
            get;
            set;
        }
        
        /// <summary>
        /// DateModified is text here, unlike the long dates in ScmWorkspaceHistoryChangeSet and
        /// ScmWorkspaceHistoryEntry, so code moving dates between these types must convert the
        /// format rather than copy the value.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Name="dateModified", Order=5)]
        public string DateModified {
            get;
            set;
        }
    }
    
    /// <summary>
    /// Wraps a contributor array under the contributors element. An absent member deserializes as
    /// null, not as an empty array, so code iterating Contributors needs a null check.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace="com.ibm.team.scm.rich.rest.dto")]
    public class ScmContributorList : com.ibm.team.repository.dtos.Value {
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="contributors", Order=1)]
        public ScmContributor[] Contributors {
            get;
            set;
        }
    }
    
    /// <summary>
    /// Pairs a string key with a versionable handle. Order puts value before key on the wire, so a
    /// reader that depends on element sequence sees the handle first.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace="com.ibm.team.scm.rich.rest.dto")]
    public class ScmFolderEntry : com.ibm.team.repository.dtos.Value {
        
        /// <summary>
        /// Value is typed as the IVersionableHandle interface, so the serializer must resolve the
        /// concrete runtime type through its known-type mechanism. A handle class it cannot resolve
        /// makes serialization of the entry fail.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Name="value", Order=1)]
        public IVersionableHandle Value {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="key", Order=2)]
        public string Key {
            get;
            set;
        }
    }
    
    /// <summary>
    /// Groups folder entries into one report; the class below groups reports in turn, giving two
    /// levels of arrays, with entries inside reports inside the list.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace="com.ibm.team.scm.rich.rest.dto")]
    public class ScmFolderEntryReport : com.ibm.team.repository.dtos.Value {
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="entries", Order=1)]
        public ScmFolderEntry[] Entries {
            get;
            set;
        }
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="com.ibm.team.scm.rich.rest.dto")]
    public class ScmFolderEntryReportList : com.ibm.team.repository.dtos.Value {
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="folderEntryReports", Order=1)]
        public ScmFolderEntryReport[] FolderEntryReports {
            get;
            set;
        }
    }
    
    /// <summary>
    /// Couples one component with a change-set list. The list class below collects several such
    /// reports, one per array element, under reports.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace="com.ibm.team.scm.rich.rest.dto")]
    public class ScmGapFillingChangeSetsReport : com.ibm.team.repository.dtos.Value {
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="component", Order=1)]
        public ScmComponent Component {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="changes", Order=2)]
        public ScmChangeSetList Changes {
            get;
            set;
        }
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="com.ibm.team.scm.rich.rest.dto")]
    public class ScmGapFillingChangeSetsReportList : com.ibm.team.repository.dtos.Value {
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="reports", Order=1)]
        public ScmGapFillingChangeSetsReport[] Reports {
            get;
            set;
        }
    }
    
    /// <summary>
    /// Refers to an item by id, type name and namespace strings instead of embedding the item.
    /// Several classes here reuse it for members such as context, component, versionable and
    /// readContext, and ScmProcessArea extends it.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace="com.ibm.team.scm.rich.rest.dto")]
    public class ScmHandle : com.ibm.team.repository.dtos.Value {
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="itemId", Order=1)]
        public string ItemId {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="itemType", Order=2)]
        public string ItemType {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="itemNamespace", Order=3)]
        public string ItemNamespace {
            get;
            set;
        }
    }
    
    /// <summary>
    /// Records one history step: the change set's item id, the ids of its predecessor change sets,
    /// and who added it and when, with the date held as a string.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace="com.ibm.team.scm.rich.rest.dto")]
    public class ScmHistoryEntry : com.ibm.team.repository.dtos.Value {
        
        /// <summary>
        /// An entry can list several predecessors. An empty array and a null one (member absent)
        /// are distinct states after deserialization.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Name="predecessorChangeSetIds", Order=1)]
        public string[] PredecessorChangeSetIds {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="changeSetItemId", Order=2)]
        public string ChangeSetItemId {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="dateAdded", Order=3)]
        public string DateAdded {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="addedById", Order=4)]
        public string AddedById {
            get;
            set;
        }
    }
    
    /// <summary>
    /// Extends ScmHistoryEntry with state ids and flags. Base-class members are serialized first,
    /// so Order values 1 to 6 here follow the base's four members without colliding, giving ten
    /// elements in base-then-derived sequence.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace="com.ibm.team.scm.rich.rest.dto")]
    public class ScmHistoryEntry2 : com.ibm.team.scm.rich.rest.dto.ScmHistoryEntry {
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="afterStateId", Order=1)]
        public string AfterStateId {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="beforeStateId", Order=2)]
        public string BeforeStateId {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="mergeStateIds", Order=3)]
        public string[] MergeStateIds {
            get;
            set;
        }
        
        /// <summary>
        /// IncludesNullMergeStateId travels as a separate bool beside MergeStateIds. The class
        /// derives neither from the other, so a sender has to set both consistently.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Name="includesNullMergeStateId", Order=4)]
        public bool IncludesNullMergeStateId {
            get;
            set;
        }
        
        /// <summary>
        /// ConflictPoint is a non-nullable bool, so an absent member reads as false.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Name="conflictPoint", Order=5)]
        public bool ConflictPoint {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="versionIdentifier", Order=6)]
        public ScmVersionableIdentifier VersionIdentifier {
            get;
            set;
        }
    }
    
    /// <summary>
    /// Holds one node with a state id, an integer type code, a change set id, a string date and
    /// successor and predecessor links stored as int arrays rather than object references. The
    /// class does not say which array those ints index, and serializing ints involves no cycle or
    /// bounds check.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace="com.ibm.team.scm.rich.rest.dto")]
    public class ScmIntermediateChangeNode : com.ibm.team.repository.dtos.Value {
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="stateId", Order=1)]
        public string StateId {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="type", Order=2)]
        public int Type {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="changeSetId", Order=3)]
        public string ChangeSetId {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="date", Order=4)]
        public string Date {
            get;
            set;
        }
        
        /// <summary>
        /// Successors and Predecessors are independent arrays. Nothing here keeps them mutually
        /// consistent, for example by making a node listed as a successor list this node back as a
        /// predecessor.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Name="successors", Order=5)]
        public int[] Successors {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="predecessors", Order=6)]
        public int[] Predecessors {
            get;
            set;
        }
    }
    
    /// <summary>
    /// Adds a version identifier, whose Order 1 comes after all six base members on the wire. An
    /// instance placed in ScmIntermediateHistory.History, which is typed as the base array, needs
    /// this subtype known to the serializer to be accepted.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace="com.ibm.team.scm.rich.rest.dto")]
    public class ScmIntermediateChangeNode2 : com.ibm.team.scm.rich.rest.dto.ScmIntermediateChangeNode {
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="versionIdentifier", Order=1)]
        public ScmVersionableIdentifier VersionIdentifier {
            get;
            set;
        }
    }
    
    /// <summary>
    /// Wraps the node array. Any int links in the nodes are carried unchanged, so reordering this
    /// array before sending would change what those ints point at if a receiver reads them as
    /// positions here.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace="com.ibm.team.scm.rich.rest.dto")]
    public class ScmIntermediateHistory : com.ibm.team.repository.dtos.Value {
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="history", Order=1)]
        public ScmIntermediateChangeNode[] History {
            get;
            set;
        }
    }
    
    /// <summary>
    /// Gathers one versionable's history: its current path as segments, the owning component id, a
    /// context handle, the item's handle and an array of history entries.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace="com.ibm.team.scm.rich.rest.dto")]
    public class ScmItemHistory : com.ibm.team.repository.dtos.Value {
        
        /// <summary>
        /// CurrentPath is split into segment strings and no separator is stored, so joining the
        /// segments is left to the reader.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Name="currentPath", Order=1)]
        public string[] CurrentPath {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="componentItemId", Order=2)]
        public string ComponentItemId {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="context", Order=3)]
        public ScmHandle Context {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="versionableItem", Order=4)]
        public ScmHandle VersionableItem {
            get;
            set;
        }
        
        /// <summary>
        /// HistoryEntries is typed as the base ScmHistoryEntry array, so ScmHistoryEntry2 instances
        /// fit in it only when the serializer knows that subtype; otherwise serializing them fails.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Name="historyEntries", Order=5)]
        public ScmHistoryEntry[] HistoryEntries {
            get;
            set;
        }
    }
    
    /// <summary>
    /// Reports whether a change set was found, with the item ids of the flow workspaces where it
    /// was found. Contains defaults to false, and nothing here links it to the array's contents.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace="com.ibm.team.scm.rich.rest.dto")]
    public class ScmLocateChangeSetResult : com.ibm.team.repository.dtos.Value {
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="contains", Order=1)]
        public bool Contains {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="foundInFlowWorkspaceItemIds", Order=2)]
        public string[] FoundInFlowWorkspaceItemIds {
            get;
            set;
        }
    }
    
    /// <summary>
    /// Proposes settings for a new workspace: a name, a read scope held as a free string, and a
    /// handle that read access defers to. The class validates none of these.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace="com.ibm.team.scm.rich.rest.dto")]
    public class ScmNewWorkspaceConfigurationData : com.ibm.team.repository.dtos.Value {
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="proposedName", Order=1)]
        public string ProposedName {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="readScope", Order=2)]
        public string ReadScope {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="readDefersTo", Order=3)]
        public ScmHandle ReadDefersTo {
            get;
            set;
        }
    }
    
    /// <summary>
    /// Describes one link by target URI, link type id, comment, extra info and content type, all
    /// strings. The URI is not parsed here, so any value passes through serialization unchanged.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace="com.ibm.team.scm.rich.rest.dto")]
    public class ScmOslcLink : com.ibm.team.repository.dtos.Value {
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="targetComment", Order=1)]
        public string TargetComment {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="targetUri", Order=2)]
        public string TargetUri {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="linkTypeId", Order=3)]
        public string LinkTypeId {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="targetExtraInfo", Order=4)]
        public string TargetExtraInfo {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="targetContentType", Order=5)]
        public string TargetContentType {
            get;
            set;
        }
    }
    
    /// <summary>
    /// Holds a path as segments plus the ScmHandle of the item at that path. ScmVersionablePath
    /// further down uses the same two wire names but types versionable as IVersionableHandle, so
    /// that member cannot be copied directly between them.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace="com.ibm.team.scm.rich.rest.dto")]
    public class ScmPath : com.ibm.team.repository.dtos.Value {
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="segments", Order=1)]
        public string[] Segments {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="versionable", Order=2)]
        public ScmHandle Versionable {
            get;
            set;
        }
    }
    
    /// <summary>
    /// Wraps ScmPath items; a null Paths after deserialization means the member was absent or sent
    /// as null.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace="com.ibm.team.scm.rich.rest.dto")]
    public class ScmPathList : com.ibm.team.repository.dtos.Value {
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="paths", Order=1)]
        public ScmPath[] Paths {
            get;
            set;
        }
    }
    
    /// <summary>
    /// Carries three port identifiers as strings, with no check that they refer to anything.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace="com.ibm.team.scm.rich.rest.dto")]
    public class ScmPortInfo : com.ibm.team.repository.dtos.Value {
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="originalPortId", Order=1)]
        public string OriginalPortId {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="sourcePortId", Order=2)]
        public string SourcePortId {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="portTypeId", Order=3)]
        public string PortTypeId {
            get;
            set;
        }
    }
    
    /// <summary>
    /// Extends ScmHandle, so itemId, itemType and itemNamespace come first on the wire, followed by
    /// projectAreaId, name and dateModified. Its own Order values restart at 1 because ordering is
    /// scoped to each class in the hierarchy.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace="com.ibm.team.scm.rich.rest.dto")]
    public class ScmProcessArea : com.ibm.team.scm.rich.rest.dto.ScmHandle {
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="projectAreaId", Order=1)]
        public string ProjectAreaId {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="name", Order=2)]
        public string Name {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="dateModified", Order=3)]
        public string DateModified {
            get;
            set;
        }
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="com.ibm.team.scm.rich.rest.dto")]
    public class ScmProcessAreaList : com.ibm.team.repository.dtos.Value {
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="processAreas", Order=1)]
        public ScmProcessArea[] ProcessAreas {
            get;
            set;
        }
    }
    
    /// <summary>
    /// Unlike ScmProcessAreaList, pairs the full ScmProcessArea objects with a second, string-only
    /// array under unreadableProcessAreas, so a reader gets just the strings for the entries in
    /// that second array.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace="com.ibm.team.scm.rich.rest.dto")]
    public class ScmProcessAreaResult : com.ibm.team.repository.dtos.Value {
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="processAreas", Order=1)]
        public ScmProcessArea[] ProcessAreas {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="unreadableProcessAreas", Order=2)]
        public string[] UnreadableProcessAreas {
            get;
            set;
        }
    }
    
    /// <summary>
    /// Holds a label and a location as strings; ScmWorkspaceHistoryChangeSet carries an array of
    /// these as its reasons.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace="com.ibm.team.scm.rich.rest.dto")]
    public class ScmReason : com.ibm.team.repository.dtos.Value {
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="label", Order=1)]
        public string Label {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="location", Order=2)]
        public string Location {
            get;
            set;
        }
    }
    
    /// <summary>
    /// Describes a named snapshot with its comment, creator, string creation and modification
    /// dates, the item ids of its baselines, its own item id and an owning workspace.
    /// ScmWorkspaceOperationDescription embeds it as snapshot.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace="com.ibm.team.scm.rich.rest.dto")]
    public class ScmSnapshot : com.ibm.team.repository.dtos.Value {
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="name", Order=1)]
        public string Name {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="comment", Order=2)]
        public string Comment {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="creator", Order=3)]
        public ScmContributor Creator {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="creationDate", Order=4)]
        public string CreationDate {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="modificationDate", Order=5)]
        public string ModificationDate {
            get;
            set;
        }
        
        /// <summary>
        /// Baselines are referenced by item id only, so a reader needing baseline details must
        /// resolve each id separately.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Name="baselineItemIds", Order=6)]
        public string[] BaselineItemIds {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="itemId", Order=7)]
        public string ItemId {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="owner", Order=8)]
        public ScmWorkspace Owner {
            get;
            set;
        }
    }
    
    /// <summary>
    /// Bundles one versionable's identifier, its context and component handles, creator, label and
    /// path with a Versionable object and a child array. Children and ChildrenVersionIdentifiers
    /// are separate arrays, so any pairing by position between them is up to the sender and is not
    /// enforced here.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace="com.ibm.team.scm.rich.rest.dto")]
    public class ScmVersionable : com.ibm.team.repository.dtos.Value {
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="versionIdentifier", Order=1)]
        public ScmVersionableIdentifier VersionIdentifier {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="context", Order=2)]
        public ScmHandle Context {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="component", Order=3)]
        public ScmHandle Component {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="creator", Order=4)]
        public ScmContributor Creator {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="label", Order=5)]
        public string Label {
            get;
            set;
        }
        
        /// <summary>
        /// Path is one string here, whereas ScmPath and ScmVersionablePath carry segment arrays, so
        /// converting between them means splitting or joining.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Name="path", Order=6)]
        public string Path {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="versionable", Order=7)]
        public Versionable Versionable {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="children", Order=8)]
        public Versionable[] Children {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="childrenVersionIdentifiers", Order=9)]
        public ScmVersionableIdentifier[] ChildrenVersionIdentifiers {
            get;
            set;
        }
    }
    
    /// <summary>
    /// Identifies one state of a versionable by a state id plus a short and a long version id, all
    /// strings. The class derives none of them from another, so the sender must fill each one.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace="com.ibm.team.scm.rich.rest.dto")]
    public class ScmVersionableIdentifier : com.ibm.team.repository.dtos.Value {
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="stateId", Order=1)]
        public string StateId {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="shortVersionId", Order=2)]
        public string ShortVersionId {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="longVersionId", Order=3)]
        public string LongVersionId {
            get;
            set;
        }
    }
    
    /// <summary>
    /// Wraps identifier objects under versionableIdentifiers; an absent member reads back as null.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace="com.ibm.team.scm.rich.rest.dto")]
    public class ScmVersionableIdentifierList : com.ibm.team.repository.dtos.Value {
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="versionableIdentifiers", Order=1)]
        public ScmVersionableIdentifier[] VersionableIdentifiers {
            get;
            set;
        }
    }
    
    /// <summary>
    /// Same shape as ScmPath, but versionable is interface-typed, so its concrete handle type must
    /// be resolvable by the serializer.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace="com.ibm.team.scm.rich.rest.dto")]
    public class ScmVersionablePath : com.ibm.team.repository.dtos.Value {
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="segments", Order=1)]
        public string[] Segments {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="versionable", Order=2)]
        public IVersionableHandle Versionable {
            get;
            set;
        }
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Namespace="com.ibm.team.scm.rich.rest.dto")]
    public class ScmVersionablePathList : com.ibm.team.repository.dtos.Value {
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="paths", Order=1)]
        public ScmVersionablePath[] Paths {
            get;
            set;
        }
    }
    
    /// <summary>
    /// Reports a set of item ids against a read context handle and its label.
    /// IsReportOfInaccessible is a string, not a bool, so a reader compares its text instead of
    /// testing a flag, and an absent member reads as null.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace="com.ibm.team.scm.rich.rest.dto")]
    public class ScmVersionablePermissionsReport : com.ibm.team.repository.dtos.Value {
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="items", Order=1)]
        public string[] Items {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="readContext", Order=2)]
        public ScmHandle ReadContext {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="readContextLabel", Order=3)]
        public string ReadContextLabel {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="isReportOfInaccessible", Order=4)]
        public string IsReportOfInaccessible {
            get;
            set;
        }
    }
    
    /// <summary>
    /// Wraps permission reports, one per array element.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace="com.ibm.team.scm.rich.rest.dto")]
    public class ScmVersionablePermissionsResult : com.ibm.team.repository.dtos.Value {
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="reports", Order=1)]
        public ScmVersionablePermissionsReport[] Reports {
            get;
            set;
        }
    }
    
    /// <summary>
    /// Returns one page of workspace history entries with NextPage and PreviousPage strings. The
    /// class does not interpret those strings, and a null value means the member was absent or sent
    /// as null.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace="com.ibm.team.scm.rich.rest.dto")]
    public class ScmWorkspaceHistory : com.ibm.team.repository.dtos.Value {
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="historyEntries", Order=1)]
        public ScmWorkspaceHistoryEntry[] HistoryEntries {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="nextPage", Order=2)]
        public string NextPage {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="previousPage", Order=3)]
        public string PreviousPage {
            get;
            set;
        }
    }
    
    /// <summary>
    /// Summarizes a change set for workspace history: reasons, comment, author name, modification
    /// time, and the ids of the change set, its workspace and a parent baseline.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace="com.ibm.team.scm.rich.rest.dto")]
    public class ScmWorkspaceHistoryChangeSet : com.ibm.team.repository.dtos.Value {
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="reasons", Order=1)]
        public ScmReason[] Reasons {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="comment", Order=2)]
        public string Comment {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="authorName", Order=3)]
        public string AuthorName {
            get;
            set;
        }
        
        /// <summary>
        /// DateModified is a long, so a missing value deserializes as 0 rather than null and needs
        /// a guard before any conversion to a date.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Name="dateModified", Order=4)]
        public long DateModified {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="itemId", Order=5)]
        public string ItemId {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="workspaceItemId", Order=6)]
        public string WorkspaceItemId {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="parentBaselineId", Order=7)]
        public string ParentBaselineId {
            get;
            set;
        }
    }
    
    /// <summary>
    /// Holds one entry of ScmWorkspaceHistory: who acted, a long timestamp, how many components
    /// were affected, an operation string, detail strings, a workspace component state id and a
    /// structured description.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace="com.ibm.team.scm.rich.rest.dto")]
    public class ScmWorkspaceHistoryEntry : com.ibm.team.repository.dtos.Value {
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="contributor", Order=1)]
        public ScmContributor Contributor {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="date", Order=2)]
        public long Date {
            get;
            set;
        }
        
        /// <summary>
        /// AffectedComponentCount is stored, not computed, so it need not equal the length of
        /// Description.ComponentDescriptions.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Name="affectedComponentCount", Order=3)]
        public int AffectedComponentCount {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="operation", Order=4)]
        public string Operation {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="details", Order=5)]
        public string[] Details {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="workspaceComponentStateId", Order=6)]
        public string WorkspaceComponentStateId {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="description", Order=7)]
        public ScmWorkspaceOperationDescription Description {
            get;
            set;
        }
    }
    
    /// <summary>
    /// Wraps workspaces under the workspaces element.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace="com.ibm.team.scm.rich.rest.dto")]
    public class ScmWorkspaceList : com.ibm.team.repository.dtos.Value {
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="workspaces", Order=1)]
        public ScmWorkspace[] Workspaces {
            get;
            set;
        }
    }
    
    /// <summary>
    /// Gives per-component descriptions, the contributor, an int count of inaccessible components,
    /// a long operation time, the workspace id and a snapshot. InaccessibleComponents is kept apart
    /// from the ComponentDescriptions array, and nothing here derives one from the other.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace="com.ibm.team.scm.rich.rest.dto")]
    public class ScmWorkspaceOperationDescription : com.ibm.team.repository.dtos.Value {
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="componentDescriptions", Order=1)]
        public ScmComponentOperationDescription[] ComponentDescriptions {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="contributor", Order=2)]
        public ScmContributor Contributor {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="inaccessibleComponents", Order=3)]
        public int InaccessibleComponents {
            get;
            set;
        }
        
        /// <summary>
        /// OperationDate is a long that reads as 0 when absent, the same pattern as the other long
        /// dates in these history types.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Name="operationDate", Order=4)]
        public long OperationDate {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="workspaceId", Order=5)]
        public string WorkspaceId {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Name="snapshot", Order=6)]
        public ScmSnapshot Snapshot {
            get;
            set;
        }
    }
}

namespace com.ibm.team.process {
    
    
    /// <summary>
    /// Declares an empty subclass of AuditableHandle that also implements IAccessGroupHandle, under
    /// the com.ibm.team.process data contract namespace instead of the DTO namespace above. It adds
    /// no members, so anything it serializes comes from its base class.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Namespace="com.ibm.team.process")]
    public class AccessGroupHandle : com.ibm.team.repository.AuditableHandle, com.ibm.team.process.IAccessGroupHandle {
    }
}
