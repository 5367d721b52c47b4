/*
 * Base data contract for repository items: a shared header of ids, modification data and flags,
 * plus arrays of typed extension entries. DataContractSerializer writes base-class members first,
 * so a BuildActivities object emits these seventeen elements, then SimpleItem's predecessor, then
 * its own three. Item implements IItemHandle, so a full item can sit in any member typed as a
 * handle interface. The KnownType list below lets the serializer resolve whichever concrete item
 * or handle class actually arrives in such a slot.
 */
using System.Runtime.Serialization;
using com.ibm.team.build;
using com.ibm.team.filesystem;
using com.ibm.team.process;
using com.ibm.team.repository;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm;

namespace com.ibm.team.repository {

	// Members declared as object, Item, Value or an interface, such as Origin, ModifiedBy and the
	// handle-typed properties of subclasses, can carry a derived type on the wire. The serializer
	// accepts such a type only if it is registered as known, so a new item or handle class that
	// can appear in one of those slots must be added here. Otherwise deserializing it throws. Full
	// items and their handles are both listed because either form may fill a handle-typed member.
	[DataContract( Namespace="com.ibm.team.repository")]
	[KnownType(typeof (AuditableBaseline))]
	[KnownType(typeof (ProcessDomainDefinition))]
	[KnownType(typeof (ProcessDomainDefinitionHandle))]
	[KnownType(typeof (DevelopmentLine))]
	[KnownType(typeof (DevelopmentLineHandle))]
	[KnownType(typeof (Iteration))]
	[KnownType(typeof (IterationHandle))]
	[KnownType(typeof (IterationType))]
	[KnownType(typeof (IterationTypeHandle))]
	[KnownType(typeof (ProcessAttachment))]
	[KnownType(typeof (ProcessAttachmentHandle))]
	[KnownType(typeof (ProcessArea))]
	[KnownType(typeof (ProcessAreaHandle))]
	[KnownType(typeof (ProjectArea))]
	[KnownType(typeof (ProjectAreaHandle))]
	[KnownType(typeof (TeamArea))]
	[KnownType(typeof (TeamAreaHandle))]
	[KnownType(typeof (ReadAccessList))]
	[KnownType(typeof (ReadAccessListHandle))]
	[KnownType(typeof (ProjectLink))]
	[KnownType(typeof (ProjectLinkHandle))]
	[KnownType(typeof (ProcessGenericItem))]
	[KnownType(typeof (ProcessGenericItemHandle))]
	[KnownType(typeof (ContributorDetails))]
	[KnownType(typeof (ContributorDetailsHandle))]
	[KnownType(typeof (FloatingLicensePolicyHandle))]
	[KnownType(typeof (AuditableBaselineHandle))]
	[KnownType(typeof (RepositoryRoot))]
	[KnownType(typeof (RepositoryRootHandle))]
	[KnownType(typeof (Contributor))]
	[KnownType(typeof (ContributorHandle))]
	[KnownType(typeof (ServerVersionRecord))]
	[KnownType(typeof (ServerVersionRecordHandle))]
	[KnownType(typeof (ContributorRecord))]
	[KnownType(typeof (ContributorRecordHandle))]
	[KnownType(typeof (ContributorGroup))]
	[KnownType(typeof (ContributorGroupHandle))]
	[KnownType(typeof (ChangeSet))]
	[KnownType(typeof (ChangeSetHandle))]
	[KnownType(typeof (Component))]
	[KnownType(typeof (ComponentHandle))]
	[KnownType(typeof (Baseline))]
	[KnownType(typeof (BaselineHandle))]
	[KnownType(typeof (SimpleItem))]
	[KnownType(typeof (SimpleItemHandle))]
	[KnownType(typeof (CompileContribution))]
	[KnownType(typeof (CompileContributionHandle))]
	[KnownType(typeof (JUnitTestSuiteContribution))]
	[KnownType(typeof (JUnitTestSuiteContributionHandle))]
	[KnownType(typeof (BuildEngineActivity))]
	[KnownType(typeof (BuildEngineActivityHandle))]
	[KnownType(typeof (JUnitTestClass))]
	[KnownType(typeof (JUnitTestClassHandle))]
	[KnownType(typeof (BuildAverageData))]
	[KnownType(typeof (BuildAverageDataHandle))]
	[KnownType(typeof (CompilePackage))]
	[KnownType(typeof (CompilePackageHandle))]
	[KnownType(typeof (BuildResultContributions))]
	[KnownType(typeof (BuildResultContributionsHandle))]
	[KnownType(typeof (BuildActivities))]
	[KnownType(typeof (BuildActivitiesHandle))]
	[KnownType(typeof (ProcessChangeEventCheck))]
	[KnownType(typeof (ProcessChangeEventCheckHandle))]
	[KnownType(typeof (ChangeEvent))]
	[KnownType(typeof (ChangeEventHandle))]
	[KnownType(typeof (LicenseType))]
	[KnownType(typeof (LicenseTypeHandle))]
	[KnownType(typeof (LicenseAssignment))]
	[KnownType(typeof (LicenseAssignmentHandle))]
	[KnownType(typeof (OAuthConsumerRegistration))]
	[KnownType(typeof (OAuthConsumerRegistrationHandle))]
	[KnownType(typeof (LicenseKey))]
	[KnownType(typeof (LicenseKeyHandle))]
	[KnownType(typeof (FloatingLicenseLease))]
	[KnownType(typeof (FloatingLicenseLeaseHandle))]
	[KnownType(typeof (FloatingLicensePolicy))]
	[KnownType(typeof (UnmanagedItemHandle))]
	[KnownType(typeof (ProcessDefinitionHandle))]
	[KnownType(typeof (WorkspaceHandle))]
	[KnownType(typeof (Configuration))]
	[KnownType(typeof (ConfigurationHandle))]
	[KnownType(typeof (ChangeHistory))]
	[KnownType(typeof (ChangeHistoryHandle))]
	[KnownType(typeof (ComponentEntry))]
	[KnownType(typeof (ComponentEntryHandle))]
	[KnownType(typeof (Suspended))]
	[KnownType(typeof (SuspendedHandle))]
	[KnownType(typeof (BaselineSet))]
	[KnownType(typeof (BaselineSetHandle))]
	[KnownType(typeof (ProcessDefinition))]
	[KnownType(typeof (HistoricBasisHandle))]
	[KnownType(typeof (RepositoryProgressMonitor))]
	[KnownType(typeof (RepositoryProgressMonitorHandle))]
	[KnownType(typeof (ContributorSCMRecord))]
	[KnownType(typeof (ContributorSCMRecordHandle))]
	[KnownType(typeof (FolderLastModifiedInWorkspaceEntry))]
	[KnownType(typeof (FolderLastModifiedInWorkspaceEntryHandle))]
	[KnownType(typeof (ComponentOwner))]
	[KnownType(typeof (ComponentOwnerHandle))]
	[KnownType(typeof (Pending))]
	[KnownType(typeof (BuildRequestHandle))]
	[KnownType(typeof (UnmanagedItem))]
	[KnownType(typeof (Workspace))]
	[KnownType(typeof (Versionable))]
	[KnownType(typeof (VersionableHandle))]
	[KnownType(typeof (Folder))]
	[KnownType(typeof (FolderHandle))]
	[KnownType(typeof (FileItem))]
	[KnownType(typeof (HistoricBasis))]
	[KnownType(typeof (ManagedItem))]
	[KnownType(typeof (ManagedItemHandle))]
	[KnownType(typeof (PendingHandle))]
	[KnownType(typeof (Auditable))]
	[KnownType(typeof (AuditableHandle))]
	[KnownType(typeof (BuildResult))]
	[KnownType(typeof (BuildResultHandle))]
	[KnownType(typeof (BuildEngine))]
	[KnownType(typeof (BuildEngineHandle))]
	[KnownType(typeof (BuildDefinition))]
	[KnownType(typeof (BuildDefinitionHandle))]
	[KnownType(typeof (BuildFolder))]
	[KnownType(typeof (BuildFolderEntry))]
	[KnownType(typeof (BuildRequest))]
	public class Item : Value, IItemHandle
	{
		// Order numbers restart in each class. The serializer orders members by base class first,
		// then by Order, then by name, so renumbering here reorders only Item's own elements.
		[DataMember( Name="contextId", Order=1 )]
		public string ContextId { get; set; }
		[DataMember( Name="stateId", Order=2 )]
		public string StateId { get; set; }
		// Modified is kept as the raw wire string; nothing here parses it or checks its format.
		[DataMember( Name="modified", Order=3 )]
		public string Modified { get; set; }
		// Declared as an interface, so the actual object is resolved through the known-type list
		// above, where both Contributor and ContributorHandle appear.
		[DataMember( Name="modifiedBy", Order=4 )]
		public IContributorHandle ModifiedBy { get; set; }
		[DataMember( Name="itemId", Order=5 )]
		public string ItemId { get; set; }
		// Typed as object, so a value arriving here must be a primitive or a registered known
		// type, or deserialization fails.
		[DataMember( Name="origin", Order=6 )]
		public Object Origin { get; set; }
		[DataMember( Name="workingCopy", Order=7 )]
		public bool WorkingCopy { get; set; }
		[DataMember( Name="immutable", Order=8 )]
		public bool Immutable { get; set; }
		// Extension entries are split into separate arrays by value type. The serializer runs no
		// constructor, so any array whose element is absent stays null rather than empty, and
		// readers must allow for that.
		[DataMember( Name="stringExtensions", Order=9 )]
		public StringExtensionEntry[] StringExtensions { get; set; }
		[DataMember( Name="intExtensions", Order=10 )]
		public IntExtensionEntry[] IntExtensions { get; set; }
		[DataMember( Name="booleanExtensions", Order=11 )]
		public BooleanExtensionEntry[] BooleanExtensions { get; set; }
		[DataMember( Name="timestampExtensions", Order=12 )]
		public TimestampExtensionEntry[] TimestampExtensions { get; set; }
		[DataMember( Name="longExtensions", Order=13 )]
		public LongExtensionEntry[] LongExtensions { get; set; }
		[DataMember( Name="largeStringExtensions", Order=14 )]
		public LargeStringExtensionEntry[] LargeStringExtensions { get; set; }
		[DataMember( Name="mediumStringExtensions", Order=15 )]
		public MediumStringExtensionEntry[] MediumStringExtensions { get; set; }
		[DataMember( Name="bigDecimalExtensions", Order=16 )]
		public BigDecimalExtensionEntry[] BigDecimalExtensions { get; set; }
		// The element name is the full dotted string and matches the one in ItemHandle, so full
		// items and handles expose the type name under the same key.
		[DataMember( Name="com.ibm.team.repository.typeName", Order=17 )]
		public string TypeName { get; set; }
	}
}
